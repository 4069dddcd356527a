/*
 * Backs a grid that lists an inspection's manual photos in three forms: photos with free
 * descriptions, photos for accessibility photo types and photos for a SisLit project. Each loading
 * method also rebuilds a deduplicated list of what already has a photo on the inspection, which
 * callers read through the matching property. Deletion works on the row stored in
 * GridViewSelectedKey.
 */
using System;
using System.Collections.Generic;
using Otimiza;
using OtimizaCoreSF;
using OtimizaCoreWebController;
using OtimizaCsla;
using PrincipalLibrary.UnidadesOrganizacionais;
using SIV.Library.Fotos.Laudo;
using SIV.Library.Servicos;
using SIV.Library.SisLit.ProjetosImagens;
using SIV.Library.Tabelas.TabelaAcessibilidadeFotosTipos;
using SIVApp.Mensagens;
using SIVPP.Library.Parametros;


namespace SIVApp.Controller
{
    [Serializable]
    public class FotoManualSivwinGridController : WebControllerBase<FotoManualSivwinGridController>
    {
        #region Atributos
        
        /// <summary>
        /// Id of the selected grid row, and the only input DeleteBusinessObject uses.
        /// </summary>
        private int _gridViewSelectedKey;

        private int _inspecaoId;

        private int _servicoNumero;

        /// <summary>
        /// Ids of photo types that already have a photo, rebuilt by
        /// ObterFotosAcessibilidadeManualList.
        /// </summary>
        private List<int> _localizacaoComFotoCadastradaAcessibilidade = new List<int>();

        /// <summary>
        /// Uppercased descriptions that already have a photo, rebuilt by
        /// ObterFotosCadastradaSivWin.
        /// </summary>
        private List<string> _localizacaoComFotoCadastrada = new List<string>();

        /// <summary>
        /// Ids of photo types that already have a photo, rebuilt by ObterPorProjeto.
        /// </summary>
        private List<int> _localizacaoComFotoCadastradaSisLit = new List<int>();

        #endregion

        #region Propriedades
        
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
        public List<int> LocalizacaoComFotoCadastradaAcessibilidade
        {
            get { return _localizacaoComFotoCadastradaAcessibilidade; }
            set { _localizacaoComFotoCadastradaAcessibilidade = value; }
        }

        public List<string> LocalizacaoComFotoCadastrada
        {
            get { return _localizacaoComFotoCadastrada; }
            set { _localizacaoComFotoCadastrada = value; }
        }

        public List<int> LocalizacaoComFotoCadastradaSisLit
        {
            get { return _localizacaoComFotoCadastradaSisLit; }
            set { _localizacaoComFotoCadastradaSisLit = value; }
        }


        #endregion

        #region Métodos
        
        public Mensagem ObterFotosManualList(out FotosManualList fotosManualList)
        {
            return FotosManualList.TryGetInspecaoId(_inspecaoId, out fotosManualList);
        }

        /// <summary>
        /// On a failed lookup it returns silently and keeps the previous list. Descriptions are
        /// uppercased before the duplicate check, so "Sala" and "SALA" add one entry.
        /// </summary>
        public void ObterFotosCadastradaSivWin()
        {
            FotosManualList fotosManualList;
            Mensagem mensagem = FotosManualList.TryGetInspecaoId(_inspecaoId, out fotosManualList);
            if (!mensagem.Sucesso)
            {
                return;
            }

            _localizacaoComFotoCadastrada = new List<string>();
            foreach (FotoManualChild fotoManual in fotosManualList)
            {
                if (!_localizacaoComFotoCadastrada.Contains(fotoManual.Descricao.ToUpper()))
                {
                    _localizacaoComFotoCadastrada.Add(fotoManual.Descricao.ToUpper());
                }
            }
        }

        /// <summary>
        /// Loads the photo types for the service's accessibility characteristic and then rebuilds
        /// the list of photo type ids already used on the inspection. Only the first service found
        /// for the number is used.
        /// </summary>
        public Mensagem ObterFotosAcessibilidadeManualList(out TabelaFotosTiposListInfo fotosManualList)
        {
            fotosManualList = null;

            ServicoViewListInfo servicoViewListInfo;
            Mensagem mensagem = ServicoViewListInfo.TryGetServicosPorServicoNumero(_servicoNumero, out servicoViewListInfo);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            if (servicoViewListInfo.Count == 0)
            {
                return new Mensagem(string.Format(MensagemAlerta.OrdemServicoNumeroNaoEncontrado, _servicoNumero));
            }

            // Only the first character of the characteristic's text form selects the table, so a
            // value whose text starts with "A" passes "A".
            mensagem = TabelaFotosTiposListInfo.TryGetCaracteristicaTipo(servicoViewListInfo[0].TipoCaracteristicaAcessibilidade.ToString()[0].ToString(), ref fotosManualList);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            FotosManualList fotosManualListInspecao;
            mensagem = FotosManualList.TryGetInspecaoId(_inspecaoId, out fotosManualListInspecao);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            _localizacaoComFotoCadastradaAcessibilidade = new List<int>();
            foreach (FotoManualChild fotoManual in fotosManualListInspecao)
            {
                if (!_localizacaoComFotoCadastradaAcessibilidade.Contains(fotoManual.FotoTipoId))
                {
                    _localizacaoComFotoCadastradaAcessibilidade.Add(fotoManual.FotoTipoId);
                }
            }

            return mensagem;
        }

        /// <summary>
        /// Loads the manual photos defined for the service's SisLit project and rebuilds the list
        /// of photo type ids already used. This service lookup is not a Try call, so its failures
        /// surface as exceptions rather than a Mensagem.
        /// </summary>
        public Mensagem ObterPorProjeto(out ProjetoImagemViewListInfo fotosManualList)
        {
            fotosManualList = null;

            // The filter is built from the number, so 123 gives " ServicoNumero = 123 ".
            ServicoViewListInfo servicoViewListInfo = ServicoViewListInfo.GetServicoViewListInfo(string.Format(" ServicoNumero = {0} ", _servicoNumero));
            if (servicoViewListInfo.Count == 0)
            {
                return new Mensagem(string.Format(MensagemAlerta.OrdemServicoNumeroNaoEncontrado, _servicoNumero));
            }

            Mensagem mensagem = ProjetoImagemViewListInfo.TryGetFotosManuaisByProjeto(servicoViewListInfo[0].ProjetoSisLitIdentificacao, ref fotosManualList);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            FotosManualList fotosManualListInspecao;
            mensagem = FotosManualList.TryGetInspecaoId(_inspecaoId, out fotosManualListInspecao);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            _localizacaoComFotoCadastradaSisLit = new List<int>();
            foreach (FotoManualChild fotoManual in fotosManualListInspecao)
            {
                if (!_localizacaoComFotoCadastradaSisLit.Contains(fotoManual.FotoTipoId))
                {
                    _localizacaoComFotoCadastradaSisLit.Add(fotoManual.FotoTipoId);
                }
            }

            return mensagem;
        }

        /// <summary>
        /// Deletes the selected photo. The image file is removed before the record, so a failed
        /// file deletion leaves the record in place.
        /// </summary>
        public Mensagem DeleteBusinessObject()
        {
            FotoManual fotoManual;
            Mensagem mensagem = FotoManual.TryGet(_gridViewSelectedKey, out fotoManual);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            // An empty Descricao is filled from Nome before the file deletion, which runs on the
            // same object.
            if (fotoManual.Descricao.Equals(string.Empty))
            {
                fotoManual.Descricao = fotoManual.Nome;
            }

            mensagem = fotoManual.TryDeletarImagemArquivo();
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            fotoManual.Delete();
            mensagem = FotoManual.TrySave(ref fotoManual);

            return mensagem;
        }
        #endregion

    }
}
