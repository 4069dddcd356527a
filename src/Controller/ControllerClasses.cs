/*
 * Three serializable web controllers built on WebControllerBase. ConsultarController checks the
 * database and integration settings at start-up. It merges inspection searches from the SivWin and
 * SIVPP integrations into one list of at most 10 entries, newest first. It also runs an
 * application date/time update whose failures are only logged as events.
 * FotoManualSivwinFormAcessibilidadeController creates or loads a manual photo and saves its image
 * file before its record. FotoManualSivppGridController works from InspecaoId and ServicoNumero,
 * which the caller sets. ValidarParametros loads the inspection, service order and photo
 * parameters into fields and the static ParametrosFoto.Instance. The methods for photo locations,
 * deletion and the repeat limit then work from that state.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acesso.Library.AcessosLinksServicos;
using Otimiza;
using OtimizaCoreSF;
using OtimizaCoreWebController;
using PrincipalLibrary.Autenticacoes;
using PrincipalLibrary.UnidadesOrganizacionais;
using SIV.Library.Fotos.Laudo;
using SIV.Library.Inspecoes;
using SIV.Library.Parametros;
using SIVPP.Library.Equipamento;
using SIVPP.Library.Fotos;
using SIVPP.Library.Inspecoes;
using SIVPP.Library.Listas;
using SIVPP.Library.OrdemServico;
using SIVPP.Library.ParametrosFotos;
using SIVPP.Library.Servico;
using SIVPPWebServiceController;
using Csla;
using SIVPP_Mensagens.ResourcesFile;
using SIVPP.Library;
using SIV.Library;
using SIVPP.Library.Eventos;

#endregion

#region

namespace SIVApp.Controller
{
    #region ConsultarController

    /// <summary>
    ///     Consultar System Controller
    /// </summary>
    [Serializable]
    public class ConsultarController : WebControllerBase<ConsultarController>
    {
        #region Definitions

        /// <summary>
        /// Selection keys set by the grid page; nothing in this class reads them.
        /// </summary>
        private Guid _gridViewSelectedGuidKey = Guid.Empty;
        private int _gridViewSelectedIntKey;
        /// <summary>
        /// Result of the last ConsultarInspecoes call, rebuilt on each call and trimmed to 10
        /// items.
        /// </summary>
        private List<ItensInspecoes> _listaInspecoes = new List<ItensInspecoes>();
        /// <summary>
        /// Outcome of Initialize; later operations return their own Mensagem instead of writing
        /// here.
        /// </summary>
        private Mensagem _mensagem = new Mensagem();

        #endregion
        #region Properties

        /// <summary>
        ///     Identificação do item no List do Grid.
        /// </summary>
        public int GridViewSelectedIntKey
        {
            get => _gridViewSelectedIntKey;
            set => _gridViewSelectedIntKey = value;
        }

        /// <summary>
        ///     Identificação do item no List do Grid.
        /// </summary>
        public Guid GridViewSelectedGuidKey
        {
            get => _gridViewSelectedGuidKey;
            set => _gridViewSelectedGuidKey = value;
        }

        /// <summary>
        ///     Lista de resultados da consulta de serviços.
        /// </summary>
        public List<ItensInspecoes> ListaInspecoes
        {
            get { return _listaInspecoes; }
        }

        /// <summary>
        ///     Mensagem do resultado da execução da operação
        /// </summary>
        public Mensagem Mensagem
        {
            get { return _mensagem; }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Executa inicialização do controller.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override void Initialize(InitializeEventArgs e)
        {
            // The database connection check comes first. When it fails, Initialized is set to
            // false and the base is notified, so the integration checks never run.
            _mensagem = SIVAppParametros.VerificarConexaoBancoDados();
            if (!_mensagem.Sucesso)
            {
                e.Initialized = false;
                base.Initialize(e);
                return;
            }

            // These calls set the PossuiIntegracao flags that ConsultarInspecoes and
            // RegistrarEvento branch on later.
            SIVAppParametros.VerificarIntegracaoSIVPP();
            SIVAppParametros.VerificarIntegracaoSivWin();
            SIVAppParametros.VerificarIntegracaoFinanceiro();
            e.Initialized = true;

            // Valida os parametros operacionais
            ParametrosOperacionais parametrosOperacionais;
            // Initialized is already true here, so a failure in either lookup below only leaves
            // the error in Mensagem and returns before base.Initialize runs.
            _mensagem = ParametrosOperacionais.TryGet(out parametrosOperacionais);
            if (!_mensagem.Sucesso)
            {
                return;
            }
            UnidadeOrganizacionalDados.UnidadeOrganizacionalInfo datarow;
            // The unit id is read from the static ParametrosOperacionais.Instance, not from the
            // local returned by TryGet.
            _mensagem = UnidadeOrganizacionalDados.UnidadeOrganizacionalInfo.TryGet(ParametrosOperacionais.Instance.IdUnidadeOrganizacional, out datarow);
            if (!_mensagem.Sucesso)
            {
                return;
            }


            base.Initialize(e);
        }

        /// <summary>
        /// Busca Inspeção por numero de placa e numero de serviço
        /// </summary>
        /// <param name="servicoNumeroPlaca"></param>
        /// <returns></returns>
        public Mensagem ConsultarInspecoes(string servicoNumeroPlaca)
        {
            // The list is reset before both sources append to it, so results from an earlier
            // search never carry over.
            _listaInspecoes = new List<ItensInspecoes>();
            Mensagem mensagem = new Mensagem();

            // SivWin is queried before SIVPP, and a failure in either returns that error at once.
            // Items already added stay in ListaInspecoes.
            if (SIVAppParametros.PossuiIntegracaoSivWin)
            {
                mensagem = ConsultarInspecoesSivWin(servicoNumeroPlaca);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }
            }
            if (SIVAppParametros.PossuiIntegracaoSIVPP)
            {
                mensagem = ConsultarInspecoesSivPP(servicoNumeroPlaca);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }
            }

            // The two sources are merged by opening date, newest first, and only the first 10 are
            // kept. For example, 10 SivWin items plus 10 SIVPP items make 20; RemoveRange(10, 10)
            // keeps the newest 10. With neither integration active, the list is empty and a
            // default Mensagem is returned.
            _listaInspecoes = _listaInspecoes.OrderByDescending(a => a.AberturaDataHora).ToList();
            if (_listaInspecoes.Count > 10)
            {
                _listaInspecoes.RemoveRange(10, _listaInspecoes.Count - 10);
            }

            return mensagem;
        }

        /// <summary>
        /// Busca inspeções no SivWin - Integração sistemas
        /// </summary>
        /// <param name="servicoNumeroPlaca"></param>
        /// <returns></returns>
        public Mensagem ConsultarInspecoesSivWin(string servicoNumeroPlaca)
        {
            // Open services only: type not LR, StatusServico '0', and Status 0, or Status 5 for
            // type SR.
            string filtro = " TipoServico <> 'LR' AND StatusServico = '0' AND (Status = 0 OR (TipoServico = 'SR' AND Status = 5))";

            if (!string.IsNullOrEmpty(servicoNumeroPlaca))
            {
                // The search text is unmasked and single quotes are doubled so that it stays
                // inside the quoted literal. The same value is compared with Placa for equality
                // and with ServicoNumero through LIKE, with no wildcards added.
                filtro = filtro + String.Format(" AND (Placa = '{0}' OR ServicoNumero LIKE '{0}') ", servicoNumeroPlaca.RemoveMask().Replace("'", "''"));
            }

            // Busca os 30 ultimos serviços inspeções apartir da data atual
            InspecaoViewListInfo inspecaoViewListInfo;
            // Reads page 1 with up to 30 rows, newest first, so that enough rows remain after
            // duplicates are dropped.
            Mensagem mensagem = InspecaoViewListInfo.TryGet(filtro, " AberturaDataHora DESC ", 1, 30, out inspecaoViewListInfo);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            // Rows with a ServicoNumero already in the list are skipped. The count is checked
            // against the whole shared list, so a direct call on a non-empty list stops sooner.
            foreach (InspecaoViewChildInfo itens in inspecaoViewListInfo)
            {
                ItensInspecoes novoItem = new ItensInspecoes(itens);
                // Verifica se a lista não já não contém o certificado atual.
                if (_listaInspecoes.Where(x => x.ServicoNumero == novoItem.ServicoNumero).Count() == 0)
                {
                    _listaInspecoes.Add(novoItem);
                    // Consultar 10
                    if (_listaInspecoes.Count == 10)
                    {
                        break;
                    }
                }
            }

            return mensagem;
        }

        /// <summary>
        /// Busca Inspeção SIVPP.
        /// </summary>
        /// <param name="servicoNumeroPlaca"></param>
        private Mensagem ConsultarInspecoesSivPP(string servicoNumeroPlaca)
        {
            Mensagem mensagem;
            List<InspecoesUltimasListInfo> listaInspecoes;
            // The SIVPP side is asked for at most 10 recent inspections that match the search
            // text.
            mensagem = InspecoesUltimasListInfo.TryObterUltimaInspecosPorServico(servicoNumeroPlaca, 10, out listaInspecoes);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }


            // Items are appended without the ServicoNumero check used for SivWin rows.
            foreach (InspecoesUltimasListInfo inspecao in listaInspecoes)
            {
                ItensInspecoes novoItem = new ItensInspecoes(inspecao);
                _listaInspecoes.Add(novoItem);
            }

            // On success a fresh Mensagem is returned, not the one from the lookup.
            return new Mensagem();
        }

        /// <summary>
        ///     Atualizar Data e Hora da Aplicação
        /// </summary>
        public void AtualizarDataHoraAplicacao()
        {
            // Stays Guid.Empty on the non-SIVPP path, so events from that path carry an empty
            // company id.
            var empresaId = Guid.Empty;
            // Each failure is logged through RegistrarEvento and the method just returns.
            // Exceptions are caught and logged too, so callers never see an error.
            try
            {
                Mensagem mensagem;

                string login;
                string senha;

                if (SIVAppParametros.PossuiIntegracaoSIVPP)
                {
                    // Verifica se existe algum registro de empresa cadastrado na seta de empresa.
                    UnidadeOrganizacionalViewListInfo dtcCadastroEmpresa;
                    // Only the first active organizational unit is used as the company whose
                    // credentials and id are sent.
                    mensagem = UnidadeOrganizacionalViewListInfo.TryGet(" Ativo = 1 ", out dtcCadastroEmpresa, true);
                    if (!mensagem.Sucesso)
                    {
                        this.RegistrarEvento(mensagem, Guid.Empty, MethodBase.GetCurrentMethod().Name);
                        return;
                    }

                    // Having no active company is not treated as an error: the method returns
                    // without logging.
                    if (dtcCadastroEmpresa.Count == 0)
                    {
                        return;
                    }

                    empresaId = dtcCadastroEmpresa[0].Id;

                    // Busca as informações de login e senha para a autenticação do servico
                    AutenticacaoViewListInfo autenticacaoViewListInfo;
                    mensagem = AutenticacaoViewListInfo.TryGetAutenticacaoEmpresaById(empresaId, out autenticacaoViewListInfo);

                    if (!mensagem.Sucesso)
                    {
                        this.RegistrarEvento(mensagem, empresaId, MethodBase.GetCurrentMethod().Name);
                        return;
                    }

                    // A company without stored credentials is logged with its CpfCnpj in the alert
                    // text.
                    if (autenticacaoViewListInfo.Count == 0)
                    {
                        mensagem = new Mensagem(String.Format(MensagemAlerta.AutenticacaoNaoCadastrada, dtcCadastroEmpresa[0].CpfCnpj));
                        this.RegistrarEvento(mensagem, empresaId, MethodBase.GetCurrentMethod().Name);
                        return;
                    }

                    login = autenticacaoViewListInfo[0].Login;
                    senha = autenticacaoViewListInfo[0].Senha;
                }
                else
                {
                    // Without the SIVPP integration, credentials come from the static unit info
                    // loaded during Initialize.
                    login = UnidadeOrganizacionalDados.UnidadeOrganizacionalInfo.Instance.Login;
                    senha = UnidadeOrganizacionalDados.UnidadeOrganizacionalInfo.Instance.Senha;
                }

                // Busca as configurações de servico do produto SIVPPWS
                var produtoId = Guid.Empty;
                var acessoLinkListInfo = new List<AcessoLinkServico>();
                var gerenciaMsgError = false;
                // Loads the service links for the Siv_PP_WS product into acessoLinkListInfo.
                // produtoId and gerenciaMsgError are passed by ref but not read afterwards.
                mensagem = AcessoLinkServicoViewListInfo.TryGet(
                    ref produtoId,
                    ProdutoEnum.Siv_PP_WS,
                    ref acessoLinkListInfo,
                    ref gerenciaMsgError);
                if (!mensagem.Sucesso)
                {
                    this.RegistrarEvento(mensagem, empresaId, MethodBase.GetCurrentMethod().Name);
                    return;
                }

                // Atualizar Data e Hora da aplicação
                var storageCheckController = new StorageCheckController();
                // StorageCheckController does the update. A false result is logged together with
                // its MensagemRetorno text.
                if (!storageCheckController.Processar(empresaId
                                                  , SIVAppParametros.UsuarioSIVApp
                                                  , login
                                                  , senha
                                                  , SIVAppParametros.NomeAplicacaoSIVApp
                                                  , SIVAppParametros.VersaoAplicacaoSIVApp
                                                  , SIVAppParametros.VersaoBancoSIVPP
                                                  , SIVAppParametros.VersaoBancoHistorico
                                                  , acessoLinkListInfo))
                {
                    mensagem = new Mensagem(String.Format(MensagemErro.Geral_FalhaNaoEsperada
                                                          , "Atualizar Data e Hora da Aplicação", storageCheckController.MensagemRetorno));
                    this.RegistrarEvento(mensagem, empresaId, MethodBase.GetCurrentMethod().Name);
                    return;
                }
            }
            catch (Exception e)
            {
                var mensagemErro = new Mensagem(String.Format(MensagemErro.Geral_FalhaNaoEsperada
                                                           , "Atualizar Data e Hora da Aplicação", e.Message), e);
                this.RegistrarEvento(mensagemErro, empresaId, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Registrar Eventos
        /// </summary>
        /// <param name="mensagem"></param>
        /// <param name="empresaId"></param>
        /// <param name="metodo"></param>
        private void RegistrarEvento(Mensagem mensagem, Guid empresaId, string metodo)
        {
            // The event target follows the integration. SIVPP events include the company id and
            // the SIVPP database version. Otherwise the SIV library gets no company id and the
            // SIVWIN database version.
            if (SIVAppParametros.PossuiIntegracaoSIVPP)
            {
                Evento.RegistrarEvento(mensagem
                                       , empresaId
                                       , OperacaoEventoEnum.SelecionarOs
                                       , metodo
                                       , SIVAppParametros.NomeAplicacaoSIVApp
                                       , "Consulta de ordem de serviço"
                                       , SIVAppParametros.UsuarioSIVApp
                                       , SIVAppParametros.VersaoAplicacaoSIVApp
                                       , SIVAppParametros.VersaoBancoSIVPP
                                       , SIVAppParametros.VersaoBancoHistorico);
            }
            else
            {
                SIV.Library.Eventos.Evento.RegistrarEvento(mensagem
                    , SIV.Library.Eventos.OperacaoEventoEnum.SelecionarOs
                    , metodo
                    , SIVAppParametros.NomeAplicacaoSIVApp
                    , "Consulta de ordem de Serviço"
                    , SIVAppParametros.UsuarioSIVApp
                    , SIVAppParametros.VersaoAplicacaoSIVApp
                    , SIVAppParametros.VersaoBancoSIVWIN
                    , SIVAppParametros.VersaoBancoHistorico);
            }

        }

        #endregion
    }

    #endregion

    #region FotoManualSivwinFormAcessibilidadeController

    /// <summary>
    ///     FotoManualSivwinFormAcessibilidade System Controller
    /// </summary>
    [Serializable]
    public class FotoManualSivwinFormAcessibilidadeController : WebControllerBase<FotoManualSivwinFormAcessibilidadeController>
    {
        #region Definitions

        /// <summary>
        /// Held between requests as the object being edited; its setter and NewBusinessObject both
        /// start a CSLA edit on it.
        /// </summary>
        private FotoManual _fotoManual;
        private string _fotoTipoDescricao = string.Empty;
        /// <summary>
        /// Service number used when saving the image file, always kept zero-padded by its setter.
        /// </summary>
        private string _servicoNumeroString = string.Empty;

        #endregion
        #region Properties

        /// <summary>
        ///     Business Object
        /// </summary>
        public FotoManual FotoManual
        {
            get { return _fotoManual; }
            set
            {
                _fotoManual = value;
                // Every assignment opens a CSLA edit level on the new object. Assigning null
                // throws at this call.
                _fotoManual.BeginEdit();
            }
        }

        public string FotoTipoDescricao
        {
            get { return _fotoTipoDescricao; }
            set
            {
                _fotoTipoDescricao = value;
            }
        }

        public string ServicoNumeroString
        {
            get { return _servicoNumeroString; }
            set
            {
                // Pads to six digits: "123" becomes "000123", and values of six or more characters
                // are kept as they are. A null value throws.
                _servicoNumeroString = value.PadLeft(6, '0');
            }
        }

        #endregion
        #region Methods
        /// <summary>
        ///     Novo Objeto de Negócio
        /// </summary>
        /// <returns></returns>
        public Mensagem NewBusinessObject(int inspecaoId, string fotoDescricao)
        {
            var mensagem = new Mensagem();

            // TryNew fills the field by ref. On failure the method returns before InspecaoId and
            // Descricao are set.
            mensagem = FotoManual.TryNew(ref _fotoManual);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            _fotoManual.InspecaoId = inspecaoId;
            _fotoManual.Descricao = fotoDescricao;

            // BeginEdit is called on the field directly because the property setter is bypassed
            // here.
            _fotoManual.BeginEdit();

            return mensagem;

        }

        /// <summary>
        ///     Seleciona Objeto de Negócio
        /// </summary>
        public Mensagem GetBusinessObject(int id)
        {
            // Writes straight to the field, so unlike the property setter no BeginEdit is called
            // on the loaded object.
            return FotoManual.TryGet(id, out _fotoManual);
        }
        /// <summary>
        ///     Salvar Objeto de Negócio
        /// </summary>
        public Mensagem SaveBusinessObject()
        {
            Mensagem mensagem = new Mensagem();
            FotoManualViewListInfo fotoManualViewListInfo;
            // Requires _fotoManual to be set first through NewBusinessObject, GetBusinessObject or
            // the property. For FotoTipoId 19 or 20 the duplicate lookup goes by description; for
            // other types it goes by photo type within the inspection.
            if (_fotoManual.FotoTipoId != 19 && _fotoManual.FotoTipoId != 20)
            {
                mensagem = FotoManualViewListInfo.TryGetFotoAcessibilidade(_fotoManual.InspecaoId, _fotoManual.FotoTipoId, out fotoManualViewListInfo);
            }
            else
            {
                mensagem = FotoManualViewListInfo.TryGetFotoAcessibilidadeOutros(_fotoManual.InspecaoId, _fotoManual.Descricao, out fotoManualViewListInfo);
            }

            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            // A match counts as a conflict only when it belongs to another record. Saving the same
            // record again, with an equal Id, passes.
            if (fotoManualViewListInfo.Count > 0 && fotoManualViewListInfo[0].Id != _fotoManual.Id)
            {
                return new Mensagem(MensagemAlerta.FotoExtraNomeJaUtilizado);
            }

            // Salvar Imagem
            mensagem = _fotoManual.TrySalvarImagemArquivo(_servicoNumeroString);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }
            // TrySave may swap the object through ref, so IsNew below is read from what TrySave
            // left in the field.
            mensagem = FotoManual.TrySave(ref _fotoManual);
            if (!mensagem.Sucesso)
            {
                // Mensagens de erro.
                if (_fotoManual.IsNew)
                {
                    // Deleta a imagem, pois houve falha ao salvar valores no banco de dados.
                    _fotoManual.TryDeletarImagemArquivo();
                }

                return mensagem;
            }
            return mensagem;
        }

        #endregion
    }

    #endregion

    #region FotoManualSivppGridController

    /// <summary>
    ///     FotoManual System Controller
    /// </summary>
    [Serializable]
    public class FotoManualSivppGridController : WebControllerBase<FotoManualSivppGridController>
    {
        #region Definitions

        private Guid _gridViewSelectedKey = Guid.Empty;
        /// <summary>
        /// Set by the caller before ValidarParametros, and used as the key in every lookup below.
        /// </summary>
        private  Guid _inspecaoId = Guid.Empty;
        /// <summary>
        /// Sequential service order number; ValidarParametros and VerificaLimiteFotoLocalizacao use
        /// it to find the order.
        /// </summary>
        private int _servicoNumero;
        private Mensagem _mensagem = new Mensagem();
        /// <summary>
        /// Expected values are CIPP, CIV, Descontaminacao or Outros; ObterFotosLocalizacao maps any
        /// other value to CivComCipp.
        /// </summary>
        private string _tipoServico;
        /// <summary>
        /// Rebuilt by each ObterFotosLocalizacao call with the locations or descriptions that
        /// already have a photo.
        /// </summary>
        private List<string> _localizacaoComFotoCadastrada = new List<string>();
        private Guid _empresaId = Guid.Empty;
        /// <summary>
        /// Location descriptions for the CivComCipp case, filled only while empty and never cleared
        /// in this class.
        /// </summary>
        private List<string> _listaDescricao = new List<string>();
        private StatusOrdemServicoEnum _osSituacao;
        private bool _inspecaoEmitidaWS;
        #endregion
        #region Properties

        /// <summary>
        ///     Identificação do item no List do Grid.
        /// </summary>
        public Guid GridViewSelectedKey
        {
            get { return _gridViewSelectedKey; }
            set { _gridViewSelectedKey = value; }
        }

        public Guid InspecaoId
        {
            get { return _inspecaoId; }
            set { _inspecaoId = value; }
        }

        public int ServicoNumero
        {
            get { return _servicoNumero; }
            set { _servicoNumero = value; }
        }

        public string TipoServico
        {
            get { return _tipoServico; }
            set { _tipoServico = value; }
        }

        /// <summary>
        ///     Mensagem do resultado da execução da operação
        /// </summary>
        public Mensagem Mensagem
        {
            get { return _mensagem; }
        }

        public List<string> LocalizacaoComFotoCadastrada
        {
            get { return _localizacaoComFotoCadastrada; }
            set { _localizacaoComFotoCadastrada = value; }
        }

        public Guid EmpresaId
        {
            get { return _empresaId; }
            set { _empresaId = value; }
        }

        public List<string> ListaDescricao
        {
            get { return _listaDescricao; }
            set { _listaDescricao = value; }
        }

        public StatusOrdemServicoEnum OsSituacao
        {
            get { return _osSituacao; }
            set { _osSituacao = value; }
        }

        public bool InspecaoEmitidaWS
        {
            get { return _inspecaoEmitidaWS; }
            set { _inspecaoEmitidaWS = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        ///     Executa inicialização do controller.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override void Initialize(InitializeEventArgs e)
        {
            // No checks here; ValidarParametros does the validation and must be called explicitly.
            e.Initialized = true;

            base.Initialize(e);
        }

        public Mensagem ValidarParametros()
        {
            Mensagem mensagem = new Mensagem();

            InspecoesViewListInfo dtcInspecoes;
            // Checks run in order and the first failure is returned. InspecaoEmitidaWS, EmpresaId
            // and OsSituacao are set as their lookups succeed, so an earlier failure leaves the
            // later ones unchanged.
            mensagem = InspecoesViewListInfo.TryGetById(_inspecaoId, out dtcInspecoes);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }
            if (dtcInspecoes.Count == 0)
            {
                return new Mensagem(String.Format(MensagemErro.Inspecao_InspecaoNaoEncontrada, _inspecaoId));
            }

            _inspecaoEmitidaWS = dtcInspecoes[0].DocumentoEmitidoWS;

            // Busca a OS
            OrdemServicoViewListInfo dtcOrdemServico;
            mensagem = OrdemServicoViewListInfo.TryGetPorNumeroSequencialOs(_servicoNumero, out dtcOrdemServico);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            if (dtcOrdemServico.Count == 0)
            {
                return new Mensagem(String.Format(MensagemErro.OrdemServico_OrdemServicoNaoEncontrada, _servicoNumero));
            }

            _empresaId = dtcOrdemServico[0].Principal_EmpresasId;

            _osSituacao = dtcOrdemServico[0].Situacao;

            //Busca os parametros
            ParametrosFotosPesquisa parametrosFotosPesquisa = ParametrosFotosPesquisa.New();
            parametrosFotosPesquisa.Principal_EmpresaId = dtcOrdemServico[0].Principal_EmpresasId;
            ParametrosFotosViewListInfo parametrosFotos;
            mensagem = ParametrosFotosViewListInfo.TryGet(parametrosFotosPesquisa.GetFilter(), out parametrosFotos);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            if (parametrosFotos.Count == 0)
            {
                return new Mensagem(String.Format(MensagemErro.ParametrosFotos_ParametrosFotosNaoEncontrado));
            }

            ParametrosFoto parametroFoto;
            mensagem = ParametrosFoto.TryGet(parametrosFotos[0].Id, out parametroFoto);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            try
            {
                // When the photo folder needs authentication, an impersonation context with the
                // configured domain, user and password is entered before the folder check, so the
                // check runs with those credentials.
                if (SIVPPParametros.PastaFotosRequerAutenticacao)
                {
                    ImpersonationContext impersonationContext = new ImpersonationContext(SIVPPParametros.PastaFotosDominio, SIVPPParametros.PastaFotosUsuario, SIVPPParametros.PastaFotosSenha, LogonType.NewCredentials, LogonProvider.WinNT50);
                    impersonationContext.Enter();
                }
            }
            catch (Exception e)
            {
                return new Mensagem(String.Format(MensagemErro.Foto_FalhaAoAutenticarPasta, SIVPPParametros.PastaFotosDominio, e.Message));
            }

            try
            {
                // A missing or unreachable folder returns the same Foto_AcessarPastaFotos alert.
                if (!System.IO.Directory.Exists(parametroFoto.PastaFotos))
                {
                    return new Mensagem(MensagemErro.Foto_AcessarPastaFotos);
                }
            }
            catch (System.IO.IOException ioe)
            {
                // An IOException whose text says the network path was not found also maps to
                // Foto_AcessarPastaFotos. Any other IOException returns its raw message.
                if (ioe.Message.Contains("O caminho da rede não foi encontrado"))
                {
                    return new Mensagem(MensagemErro.Foto_AcessarPastaFotos);
                }

                return new Mensagem(ioe.Message);
            }

            // Only a full success publishes these parameters through the static
            // ParametrosFoto.Instance, which is shared state.
            ParametrosFoto.Instance = parametroFoto;

            return mensagem;
        }

        /// <summary>
        ///     Seleciona Objeto de Negócio
        /// </summary>
        public Mensagem ObterFotoViewListInfo(out FotoViewListInfo fotoViewListInfo)
        {
            return FotoViewListInfo.TryGetByInspecaoId(_inspecaoId, out fotoViewListInfo);
        }

        /// <summary>
        ///     Deletar Objeto de Negócio
        /// </summary>
        public Mensagem DeleteBusinessObject()
        {
            // Deletes the photo picked in the grid through GridViewSelectedKey.
            Foto foto;
            Mensagem mensagem = Foto.TryGet(_gridViewSelectedKey, out foto);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            // A photo already sent cannot be deleted.
            if (foto.Enviada)
            {
                return new Mensagem(MensagemAlerta.Foto_FotoJaEnviada);
            }

            // Delete only marks the CSLA object; TrySave then persists the deletion.
            foto.Delete();
            mensagem = Foto.TrySave(ref foto);

            return mensagem;
        }

        public Mensagem ObterFotosLocalizacao(out FotosLocalizacoesViewListInfo fotoLocalizacaoListValue)
        {
            Mensagem dbMessage = new Mensagem();

            // CivComCipp is the default, so "Outros" and any unrecognized type follow the same
            // branch.
            var tipoServicoInmetro = TipoServicoInmetroEnum.CivComCipp;

            if (_tipoServico == "CIPP")
            {
                tipoServicoInmetro = TipoServicoInmetroEnum.Cipp;
            }
            else if (_tipoServico == "CIV")
            {
                tipoServicoInmetro = TipoServicoInmetroEnum.Civ;
            }
            else if (_tipoServico == "Descontaminacao")
            {
                tipoServicoInmetro = TipoServicoInmetroEnum.Descontaminacao;
            }
            else if (_tipoServico == "Outros")
            {
                tipoServicoInmetro = TipoServicoInmetroEnum.CivComCipp;
            }

            if (tipoServicoInmetro != TipoServicoInmetroEnum.CivComCipp)
            {
                // Assigned first so that the out parameter has a value on the early returns and
                // can be passed by ref below.
                fotoLocalizacaoListValue = null;

                InspecoesViewListInfo dtcInspecoes;
                // Inspection to its service, then the locations for that service and type. Only
                // the first row of each lookup is read.
                dbMessage = InspecoesViewListInfo.TryGetById(_inspecaoId, out dtcInspecoes);
                if (!dbMessage.Sucesso)
                {
                    return dbMessage;
                }

                ServicoViewListInfo dtcServicos;
                dbMessage = ServicoViewListInfo.TryGetById(dtcInspecoes[0].SIVPP_ServicosId, out dtcServicos);
                if (!dbMessage.Sucesso)
                {
                    return dbMessage;
                }

                dbMessage = FotosLocalizacoesViewListInfo.TryGetByServicoId(dtcServicos[0].Id, tipoServicoInmetro, ref fotoLocalizacaoListValue);
                if (!dbMessage.Sucesso)
                {
                    return dbMessage;
                }
            }
            else
            {
                 // Every location with a description except codes DLV and TLV.
                 dbMessage = FotosLocalizacoesViewListInfo.TryGet("Descricao <> '' AND Codigo <> 'DLV' AND Codigo <> 'TLV'", out fotoLocalizacaoListValue);
                if (!dbMessage.Sucesso)
                {
                    return dbMessage;
                } 
                // Descriptions are collected only the first time. Later calls reuse the list even
                // if the location query would return different rows.
                if (_listaDescricao.Count == 0)
                {
                    foreach (FotosLocalizacoesViewChildInfo datarow in fotoLocalizacaoListValue)
                    {

                        _listaDescricao.Add(datarow.Descricao);
                    }
                }
            }
            FotoViewListInfo dtcLocalizacoesExistentes;
            dbMessage = FotoViewListInfo.TryGetByInspecaoId(_inspecaoId, out dtcLocalizacoesExistentes);
                        if (!dbMessage.Sucesso)
                        {
                            return dbMessage;
                        }

            // Cleared before filling, so the result matches only this call's data.
            _localizacaoComFotoCadastrada = new List<string>();
            if (tipoServicoInmetro != TipoServicoInmetroEnum.CivComCipp)
            {
                foreach (FotoViewChildInfo dtrLocalizacoesExistentes in dtcLocalizacoesExistentes)
                {
                    // In the typed branch, each distinct location code of the existing photos is
                    // recorded in upper case.
                    if (!_localizacaoComFotoCadastrada.Contains(dtrLocalizacoesExistentes.LocalizacaoCodigo))
                    {
                        _localizacaoComFotoCadastrada.Add(dtrLocalizacoesExistentes.LocalizacaoCodigo.ToUpper());
                    }
                }
            }
            else
            {
                foreach (FotoViewChildInfo dtrLocalizacoesExistentes in dtcLocalizacoesExistentes)
                {
                    foreach (string descricao in _listaDescricao)
                    {
                        // In the combined branch, a photo matches the first description its
                        // ImagemNome contains. A name containing Frente adds "FRENTE" when Frente
                        // is listed before any other matching description.
                        if (dtrLocalizacoesExistentes.ImagemNome.Contains(descricao) && descricao != "Extra")
                        {
                            _localizacaoComFotoCadastrada.Add(descricao.ToUpper());
                            break;
                        }

                        // "Extra" is skipped above and is matched only when the name holds it in
                        // single quotes ('Extra'). A quoted match is added without changing case.
                        if (dtrLocalizacoesExistentes.ImagemNome.Contains("'" + descricao + "'"))
                        {
                            _localizacaoComFotoCadastrada.Add(descricao);
                            break;
                        }
                    }
                }
            }

            return dbMessage;
        }
        public bool VerificaLimiteFotoLocalizacao(string localizacaoCodigo, out bool permiteRepitir)
        {
            permiteRepitir = false;
            FotoViewListInfo dtcLocalizacoesExistentes;
            // Every lookup failure below returns false and drops the Mensagem, so callers cannot
            // tell an error from a limit being reached.
            Mensagem dbMessage = FotoViewListInfo.TryGetByLocalizacaoId(_inspecaoId, localizacaoCodigo, out dtcLocalizacoesExistentes);
            if (!dbMessage.Sucesso)
            {
                return false;
            }


            FotosLocalizacoesViewListInfo dtcLocalizacao = null;
            OrdemServicoViewListInfo dtcOrdemServico;
            EquipamentoViewListInfo dtcEquipamentoPesquisa = null;

            // With no photo yet at this location the answer is true and permiteRepitir stays
            // false.
            if (dtcLocalizacoesExistentes.Count > 0)
            {
                // The loop body never reads the loop variable. Each pass repeats the same lookups,
                // and the first pass returns false, or sets permiteRepitir and moves on to the
                // next pass.
                foreach (FotoViewChildInfo fotoViewChildInfo in dtcLocalizacoesExistentes)
                {
                    dbMessage = FotosLocalizacoesViewListInfo.TryGetByCodigo(localizacaoCodigo, ref dtcLocalizacao);
                    if (!dbMessage.Sucesso)
                    {
                        return false;
                    }

                    // When the code matches no location row, no check runs and the method ends up
                    // returning true.
                    if (dtcLocalizacao.Count > 0)
                    {
                        // A location that does not allow repeated photos blocks a second one.
                        if (!dtcLocalizacao[0].RepeteFoto)
                        {
                            return false;
                        }

                        dbMessage = OrdemServicoViewListInfo.TryGetPorNumeroSequencialOs(_servicoNumero, out dtcOrdemServico);
                        if (!dbMessage.Sucesso)
                        {
                            return false;
                        }

                        if (dtcOrdemServico.Count == 0)
                        {
                            return false;
                        }

                        dbMessage = EquipamentoViewListInfo.TryGetByOrdemServicoId(dtcOrdemServico[0].Id, ref dtcEquipamentoPesquisa);
                        if (!dbMessage.Sucesso)
                        {
                            return false;
                        }

                        if (dtcEquipamentoPesquisa != null && dtcEquipamentoPesquisa.Count > 0)
                        {
                            // Repeats are capped by the compartment count of the order's first
                            // equipment. With 3 compartments, 2 existing photos give true with
                            // permiteRepitir set; 3 existing photos give false.
                            if (dtcLocalizacoesExistentes.Count >= dtcEquipamentoPesquisa[0].QuantidadeCompartimentos)
                            {
                                return false;
                            }
                            permiteRepitir = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    }

    #endregion
}

#endregion
