using System;
using OtimizaCoreWebController;
using OtimizaCoreSF;
using SIV.Library.Fotos.Laudo;

namespace SIVApp.Controller
{
    /// <summary>
    /// Controla os eventos da classe "FotoManualSIVWINSISLITGrid" da camada Web.
    /// Esta classe não poderá possuir membros com recurso de interface com o usuário (UI).
    /// </summary>
    [Serializable()]
    public class FotoManualSIVWINSISLITGridController : WebControllerBase<FotoManualSIVWINSISLITGridController>
    {
        #region Campos

        private int _gridViewSelectedKey;
        private int _inspecaoId;
        private int _servicoNumero;

        #endregion

        #region Propriedades
        /// <summary>
        /// Obtém ou define o valor do campo que contém o ValueKey do registro selecionado na
        /// grade na camada Web.
        /// </summary>
        public int GridViewSelectedKey
        {
            get { return _gridViewSelectedKey; }
            set { _gridViewSelectedKey = value; }
        }

        public int InspecaoId
        {
            get { return _inspecaoId; }
            set { _inspecaoId = value; }
        }

        public int ServicoNumero
        {
            get { return _servicoNumero; }
            set { _servicoNumero = value; }
        }

        #endregion
        #region Métodos

        public Mensagem DeleteBusinessObject()
        {
            FotoManual obj;
            Mensagem msgRetorno = FotoManual.TryGet(this._gridViewSelectedKey, out obj);
            if (!msgRetorno.Sucesso) return msgRetorno;

            //Exclui a Imagem antes de excluir
            msgRetorno = obj.TryDeletarImagemArquivo();
            if (!msgRetorno.Sucesso) return msgRetorno;

            obj.Delete();
            msgRetorno = FotoManual.TrySave(ref obj);

            return msgRetorno;
        }

        #endregion

        #region Construtor

        public FotoManualSIVWINSISLITGridController() : base()
        {
        }

        #endregion
    }
}
