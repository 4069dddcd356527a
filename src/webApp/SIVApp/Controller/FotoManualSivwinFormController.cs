/*
 * Holds one FotoManual object for a form across requests and drives its create, load and save.
 * NewBusinessObject or GetBusinessObject fills _fotoManual, then SaveBusinessObject writes the
 * image file under the padded service number before saving the record. Each step returns a
 * Mensagem, and a failed step stops the sequence.
 */
using System;
using OtimizaCoreSF;
using OtimizaCoreWebController;
using SIV.Library.Fotos.Laudo;
using SIV.Library.Tabelas.TabelaAcessibilidadeFotosTipos;
using SIVApp.Mensagens;
using OtimizaCsla;


namespace SIVApp.Controller
{
    [Serializable]
    public class FotoManualSivwinFormController : WebControllerBase<FotoManualSivwinFormController>
    {
        #region Atributos
        
        private FotoManual _fotoManual;

        private string _servicoNumeroString = string.Empty;

        #endregion

        #region Propriedades
        
        public FotoManual FotoManual
        {
            get { return _fotoManual; }
            set
            {
                _fotoManual = value;
                _fotoManual.BeginEdit();
            }
        }

        public string ServicoNumeroString
        {
            get { return _servicoNumeroString; }
            // Pads to at least six characters, so "42" becomes "000042"; longer values stay as
            // they are.
            set { _servicoNumeroString = value.PadLeft(6, '0'); }
        }
        #endregion

        #region Métodos
        
        public Mensagem NewBusinessObject(int inspecaoId, string fotoDescricao)
        {
            Mensagem mensagem = new Mensagem();

            // TryNew replaces _fotoManual through ref, so the fields set below go on the new
            // object.
            mensagem = FotoManual.TryNew(ref _fotoManual);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            _fotoManual.InspecaoId = inspecaoId;
            _fotoManual.Descricao = fotoDescricao;

            _fotoManual.BeginEdit();

            return mensagem;
        }

        public Mensagem GetBusinessObject(int id)
        {
            return FotoManual.TryGet(id, out _fotoManual);
        }

        public Mensagem SaveBusinessObject()
        {
            Mensagem mensagem = new Mensagem();

            // Without an image, no file is written and no record is saved.
            if (_fotoManual.Imagem == null)
            {
                return new Mensagem(MensagemAlerta.FotoNaoInformada);
            }

            mensagem = _fotoManual.TrySalvarImagemArquivo(_servicoNumeroString);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            mensagem = FotoManual.TrySave(ref _fotoManual);
            if (!mensagem.Sucesso)
            {
                // The image file is removed only for a new object, so a failed insert leaves no
                // file without a record.
                if (_fotoManual.IsNew)
                {
                    _fotoManual.TryDeletarImagemArquivo();
                }

                return mensagem;
            }

            return mensagem;
        }




        #endregion

    }
}
