/*
 * Manages one manual inspection photo through its whole edit life: loading or creating it,
 * swapping in a new image, checking the image for duplicates, saving, sending it to storage and a
 * web service, and undoing a change. The photo being edited sits in _foto, and the version it
 * replaces sits in _fotoAntiga. Every save, send or undo that succeeds either deletes that older
 * record or marks it Corrigida. AtribuirImagem can build a photo from the context fields that
 * NewBusinessObject stores, so NewBusinessObject must run first when no photo is loaded. Failures
 * come back as Mensagem values instead of exceptions.
 */
using System;
using System.Collections.Generic;
using Acesso.Library.AcessosLinksServicos;
using Csla.Core;
using Otimiza;
using OtimizaCoreSF;
using OtimizaCoreWebController;
using OtimizaCsla;
using PrincipalLibrary.UnidadesOrganizacionais;
using SIVApp.Mensagens;
using SIVPP.Library;
using SIVPP.Library.Eventos;
using SIVPP.Library.Fotos;
using SIVPP.Library.Inspecoes;
using SIVPP.Library.Listas;
using SIVPP.Library.ParametrosFotos;
using SIVPP_Mensagens.ResourcesFile;
using SIVPPWebServiceController;


namespace SIVApp.Controller
{
    [Serializable]
    public class FotoManualSivppFormController : WebControllerBase<FotoManualSivppFormController>
    {
        #region Atributos
        
        /// <summary>
        /// Photo currently being edited. AtribuirImagem replaces it with a fresh object when it
        /// already holds an image, and DesfazerAlteracao sets it to null when there is no older
        /// version.
        /// </summary>
        private Foto _foto;

        /// <summary>
        /// Version that _foto replaces, or null when there is none. Save, send and undo decide from
        /// this field whether an older record must be deleted, marked Corrigida or restored.
        /// </summary>
        private Foto _fotoAntiga;

        private string _servicoNumero = string.Empty;

        private StatusOrdemServicoEnum _osSituacao;

        private bool _inspecaoEmitidaWS;

        private Guid _empresaId = Guid.Empty;

        /// <summary>
        /// When set, SaveBusinessObject computes the stored Hash from these bytes instead of
        /// leaving the photo's own hash.
        /// </summary>
        private byte[] _imagemOriginal;

        /// <summary>
        /// Result of the last AtribuirImagem call, which only returns a bool, so callers read the
        /// reason for a failure here.
        /// </summary>
        private Mensagem _mensagem = new Mensagem();

        /// <summary>
        /// The next four fields are copied by NewBusinessObject so that AtribuirImagem can create a
        /// photo later when _foto is null.
        /// </summary>
        private Guid _inspecaoId = Guid.Empty;

        private string _localizacaoNome = string.Empty;

        private string _localizacaoCodigo = string.Empty;

        private int _numeroFoto;

        #endregion

        #region Propriedades
        
        /// <summary>
        /// The setter calls BeginEdit on the assigned value, so the value must not be null.
        /// </summary>
        public Foto Foto
        {
            get { return _foto; }
            set
            {
                _foto = value;
                _foto.BeginEdit();
            }
        }

        /// <summary>
        /// Same as Foto: the assigned value starts an edit and must not be null.
        /// </summary>
        public Foto FotoAntiga
        {
            get { return _fotoAntiga; }
            set
            {
                _fotoAntiga = value;
                _fotoAntiga.BeginEdit();
            }
        }

        public string ServicoNumero
        {
            get { return _servicoNumero; }
            set { _servicoNumero = value; }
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

        public Guid EmpresaId
        {
            get { return _empresaId; }
            set { _empresaId = value; }
        }

        public byte[] ImagemOriginal
        {
            get { return _imagemOriginal; }
            set { _imagemOriginal = value; }
        }

        public Mensagem Mensagem
        {
            get { return _mensagem; }
            set { _mensagem = value; }
        }

        #endregion

        #region Métodos
        
        /// <summary>
        /// Creates the photo through Foto.TryNew with an empty user id, then sets its name and
        /// image and commits them with ApplyEdit. It clears any older version and records the
        /// context for AtribuirImagem. If TryNew fails, it returns before any context field is
        /// stored.
        /// </summary>
        public Mensagem NewBusinessObject(Guid inspecaoId, string localizacaoNome, string localizacaoCodigo, byte[] imagem, int numeroFoto, Guid empresaId)
        {
            Mensagem mensagem = new Mensagem();

            mensagem = Foto.TryNew(inspecaoId, Guid.Empty, localizacaoCodigo, SIVAppParametros.UsuarioSIVApp, numeroFoto, ref _foto);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            _foto.ImagemNome = localizacaoNome;
            _foto.Imagem = imagem;
            _foto.ApplyEdit();

            _fotoAntiga = null;
            _empresaId = empresaId;
            _inspecaoId = inspecaoId;
            _localizacaoNome = localizacaoNome;
            _localizacaoCodigo = localizacaoCodigo;
            _numeroFoto = numeroFoto;

            return mensagem;
        }

        /// <summary>
        /// Loads an existing photo into _foto only; _fotoAntiga and the context fields keep
        /// whatever they held before.
        /// </summary>
        public Mensagem GetBusinessObject(Guid id)
        {
            return Foto.TryGet(id, out _foto);
        }

        /// <summary>
        /// Saves the current photo in this order: name conflict check, TryTarjarFoto, image
        /// presence check, then either a rename of the older version or a real save followed by
        /// retiring the older version. The first failing step's Mensagem is returned.
        /// </summary>
        public Mensagem SaveBusinessObject(bool manterFotoAntiga)
        {
            FotoEmpresaViewListInfo fotoEmpresaViewListInfo;
            // Looks up photos of the same inspection that already use this image name.
            Mensagem mensagem = FotoEmpresaViewListInfo.TryGet(
                FilterParser.Format(" SIVPP_InspecaoId = '{0}' AND ImagemNome = '{1}' ", new object[] { _foto.SIVPP_InspecaoId, _foto.ImagemNome }), out fotoEmpresaViewListInfo);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            // Only the first match is checked. It counts as a conflict when it is not Corrigida
            // and is neither this photo nor the version being replaced.
            if (fotoEmpresaViewListInfo.Count > 0 && !fotoEmpresaViewListInfo[0].Corrigida && fotoEmpresaViewListInfo[0].Id != _foto.Id)
            {
                if (_fotoAntiga == null || fotoEmpresaViewListInfo[0].Id != _fotoAntiga.Id)
                {
                    return new Mensagem(SIVPP_Mensagens.ResourcesFile.MensagemAlerta.FotoExtraNomeJaUtilizado);
                }
            }

            mensagem = _foto.TryTarjarFoto();
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            if (_foto.Imagem == null)
            {
                return new Mensagem(SIVApp.Mensagens.MensagemAlerta.FotoNaoInformada);
            }

            // This is reference equality on the byte arrays. When the image is the very array the
            // older version holds, only the older record is renamed and saved, and the new object
            // is never persisted.
            if (_fotoAntiga != null && _foto.Imagem == _fotoAntiga.Imagem)
            {
                _fotoAntiga.ImagemNome = _foto.ImagemNome;
                // An already sent older version gets Corrigida cleared, so it counts as current
                // again under its new name.
                if (_fotoAntiga.Enviada)
                {
                    _fotoAntiga.Corrigida = false;
                }

                return Foto.TrySave(ref _fotoAntiga);
            }

            if (_imagemOriginal != null)
            {
                _foto.Hash = Foto.CalcularHash(_imagemOriginal);
            }

            mensagem = Foto.TrySave(ref _foto);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            // With manterFotoAntiga false, an unsent older version is deleted and a sent one is
            // kept but marked Corrigida. The result of that save is returned, not the save of
            // _foto.
            if (_fotoAntiga != null && !manterFotoAntiga)
            {
                if (!_fotoAntiga.Enviada)
                {
                    _fotoAntiga.Delete();
                }
                else
                {
                    _fotoAntiga.Corrigida = true;
                }

                return Foto.TrySave(ref _fotoAntiga);
            }

            return mensagem;
        }

        /// <summary>
        /// Handles three cases. If there is no photo, it creates one from the stored context. If
        /// the photo already has an image, it clones the photo into _fotoAntiga and starts a new
        /// one with the same inspection, user, location and number. If the photo has no image, it
        /// is reused. Any earlier _fotoAntiga is overwritten by the clone.
        /// </summary>
        public bool AtribuirImagem(byte[] imagem, string imagemTipo)
        {
            if (_foto == null)
            {
                _mensagem = Foto.TryNew(_inspecaoId, Guid.Empty, _localizacaoCodigo, SIVAppParametros.UsuarioSIVApp, _numeroFoto, ref _foto);
                if (!_mensagem.Sucesso)
                {
                    return _mensagem.Sucesso;
                }
            }
            else
            {
                if (_foto.Imagem != null)
                {
                    _fotoAntiga = _foto.Clone();

                    _mensagem = Foto.TryNew(_foto.SIVPP_InspecaoId, _foto.SIVPP_IncluidoUsuarioId, _foto.LocalizacaoCodigo, _foto.IncluidoUsuarioNome, _foto.NumeroFoto, ref _foto);
                    if (!_mensagem.Sucesso)
                    {
                        return _mensagem.Sucesso;
                    }
                }
            }

            _mensagem = _foto.TryAtribuirImagem(imagem, imagemTipo);

            return _mensagem.Sucesso;
        }

        /// <summary>
        /// Sends the stored photo file in two stages: first an upload to storage, then registration
        /// of the image against the inspection's laudo through a web service. Only after both
        /// succeed is the reloaded record marked Enviada, and any older version is then retired as
        /// in SaveBusinessObject.
        /// </summary>
        public Mensagem EnviarImagemPendente()
        {
            Foto fotoTemp = null;
            bool fotoEnviada = false;

            try
            {
                UnidadeOrganizacional unidadeOrganizacional;
                Mensagem mensagem = UnidadeOrganizacional.TryGet(_empresaId, out unidadeOrganizacional);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                PrincipalLibrary.Autenticacoes.AutenticacaoViewListInfo autenticacaoViewListInfo;
                mensagem = PrincipalLibrary.Autenticacoes.AutenticacaoViewListInfo.TryGetAutenticacaoEmpresaById(unidadeOrganizacional.Id, out autenticacaoViewListInfo);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                // Without a stored login for the company, nothing can be sent, so the alert names
                // the company's CpfCnpj.
                if (autenticacaoViewListInfo.Count == 0)
                {
                    return new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemAlerta.AutenticacaoNaoCadastrada, unidadeOrganizacional.CpfCnpj));
                }

                ParametrosFotosViewListInfo parametrosFotosViewListInfo;
                mensagem = ParametrosFotosViewListInfo.TryGetByEmpresaId(unidadeOrganizacional.Id, out parametrosFotosViewListInfo);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                // The file path is built as PastaFotos, then SubPasta, then NomeArquivo. A missing
                // file is raised as DirectoryNotFoundException so that the catch below turns it
                // into the ArquivoFotoNaoEncontrado alert.
                string arquivoFoto = System.IO.Path.Combine(parametrosFotosViewListInfo[0].PastaFotos, Foto.SubPasta, Foto.NomeArquivo);
                if (!System.IO.File.Exists(arquivoFoto))
                {
                    throw new System.IO.DirectoryNotFoundException(arquivoFoto);
                }

                // If the parameter lookup fails or returns no rows, acessoId stays Guid.Empty and
                // the method carries on without reporting an error.
                Guid acessoId = Guid.Empty;
                SIVPP.Library.Parametros.ParametroViewListInfo parametroViewListInfo;
                mensagem = SIVPP.Library.Parametros.ParametroViewListInfo.TryGetByEmpresaId(_empresaId, out parametroViewListInfo);
                if (mensagem.Sucesso && parametroViewListInfo.Count > 0)
                {
                    acessoId = parametroViewListInfo[0].Sivpp_AcessoId;
                }

                List<Acesso.Library.AcessosLinksServicos.AcessoLinkServico> linkServico = new List<AcessoLinkServico>();
                bool mostrarMensagemAlertaFotoTarjada = false;
                mensagem = AcessoLinkServicoViewListInfo.TryGet(ref acessoId, Acesso.Library.AcessosLinksServicos.ProdutoEnum.SIVPP, ref linkServico, ref mostrarMensagemAlertaFotoTarjada);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                // The whole file is read into memory and wrapped in a MemoryStream for the upload.
                byte[] imagemBinario = System.IO.File.ReadAllBytes(arquivoFoto);

                using (System.IO.Stream fluxo = new System.IO.MemoryStream(imagemBinario))
                {
                    StorageUploadController storageUploadController = new StorageUploadController();
                    fotoEnviada = storageUploadController.Processar(unidadeOrganizacional.Id, Foto.Id, Foto.StorageArquivoChave, Foto.NomeArquivo, fluxo, SIVAppParametros.UsuarioSIVApp, autenticacaoViewListInfo[0].Login, autenticacaoViewListInfo[0].Senha, SIVAppParametros.NomeAplicacaoSIVApp, SIVAppParametros.VersaoAplicacaoSIVApp, SIVAppParametros.VersaoBancoSIVPP, linkServico);
                    // When the upload fails, the failure text and time are written to a freshly
                    // loaded copy of the record. The save result is ignored, and the upload
                    // controller's message is returned.
                    if (!fotoEnviada)
                    {
                        fotoTemp = null;
                        if (Foto.TryGet(Foto.Id, out fotoTemp).Sucesso)
                        {
                            fotoTemp.MensagemEmissaoFotoWS = storageUploadController.MensagemRetorno.ResourceValue;
                            fotoTemp.FalhaEnvioDataHora = InternalDateTime.Now;
                            Foto.TrySave(ref fotoTemp);
                        }

                        return storageUploadController.MensagemRetorno;
                    }
                }

                // A second set of service links, for the inspection query product, is needed by
                // the laudo registration call.
                List<Acesso.Library.AcessosLinksServicos.AcessoLinkServico> consultarInspecaoWS = new List<AcessoLinkServico>();
                mensagem = AcessoLinkServicoViewListInfo.TryGet(ref acessoId, Acesso.Library.AcessosLinksServicos.ProdutoEnum.SIVPPConsultarInspecao, ref consultarInspecaoWS, ref mostrarMensagemAlertaFotoTarjada);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                SIVPP.Library.Inspecoes.InspecoesViewListInfo inspecoesViewListInfo;
                mensagem = SIVPP.Library.Inspecoes.InspecoesViewListInfo.TryGetById(Foto.SIVPP_InspecaoId, out inspecoesViewListInfo);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                if (inspecoesViewListInfo.Count == 0)
                {
                    return new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemErro.Geral_FalhaAoConsultar, "da Inspeção", "Não foram encontrados registros no banco de dados"));
                }

                int numeroLaudo, digitoVerificador;
                // TryParse leaves 0 when the text is not a number, so for example an empty
                // LaudoNumero is sent as 0.
                int.TryParse(inspecoesViewListInfo[0].LaudoNumero, out numeroLaudo);
                int.TryParse(inspecoesViewListInfo[0].LaudoDigitoVerificador, out digitoVerificador);

                SIVPPCadastrarImagemLaudoController cadastrarImagemLaudoController = new SIVPPCadastrarImagemLaudoController();
                fotoEnviada = cadastrarImagemLaudoController.Processar(unidadeOrganizacional.CpfCnpj, autenticacaoViewListInfo[0].Login, autenticacaoViewListInfo[0].Senha, System.Environment.MachineName, SIVAppParametros.VersaoAplicacaoSIVApp, Otimiza.Windows.DatabaseVersion.GetDatabaseVersion("SIVPP", SIVPP.Library.Database.SivppConnection).Version, Foto.Id, true, unidadeOrganizacional.NomeIdentificacaoRapida, SIVAppParametros.NomeAplicacaoSIVApp, numeroLaudo, digitoVerificador, consultarInspecaoWS);
                // The formatted message is what gets stored on the record, but the caller receives
                // the web service's own MensagemExcecao.
                if (!fotoEnviada)
                {
                    mensagem = new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemErro.FalhaEnvioFotoWebService, unidadeOrganizacional.CpfCnpj, unidadeOrganizacional.NomeRazaoSocial, ServicoNumero, cadastrarImagemLaudoController.MensagemExcecao.Severidade, cadastrarImagemLaudoController.MensagemExcecao.Codigo, cadastrarImagemLaudoController.MensagemExcecao.Descricao));
                    fotoTemp = null;
                    if (Foto.TryGet(Foto.Id, out fotoTemp).Sucesso)
                    {
                        fotoTemp.MensagemEmissaoFotoWS = mensagem.ResourceValue;
                        fotoTemp.FalhaEnvioDataHora = InternalDateTime.Now;
                        Foto.TrySave(ref fotoTemp);
                    }

                    return cadastrarImagemLaudoController.MensagemExcecao;
                }

                // The record is reloaded before it is marked Enviada, so the flag is set on the
                // stored state rather than on the in-memory object.
                mensagem = Foto.TryGet(Foto.Id, out fotoTemp);
                if (!mensagem.Sucesso)
                {
                    // Failure codes above 4000 are replaced by the FalhaEnvioFotoLocal message,
                    // which carries company and service details. Lower codes are returned
                    // unchanged.
                    if (mensagem.Codigo > 4000)
                    {
                        mensagem = new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemErro.FalhaEnvioFotoLocal, unidadeOrganizacional.CpfCnpj, unidadeOrganizacional.NomeRazaoSocial, ServicoNumero, cadastrarImagemLaudoController.MensagemExcecao.Severidade, cadastrarImagemLaudoController.MensagemExcecao.Codigo, cadastrarImagemLaudoController.MensagemExcecao.Descricao));
                    }

                    return mensagem;
                }

                fotoTemp.Enviada = true;
                fotoTemp.MensagemEmissaoFotoWS = string.Empty;

                // _foto takes a clone of the updated record before it is saved, so the controller
                // holds the photo with Enviada set.
                _foto = fotoTemp.Clone();

                mensagem = Foto.TrySave(ref fotoTemp);
                if (!mensagem.Sucesso)
                {
                    if (mensagem.Codigo > 4000)
                    {
                        mensagem = new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemErro.FalhaEnvioFotoLocal, unidadeOrganizacional.CpfCnpj, unidadeOrganizacional.NomeRazaoSocial, ServicoNumero, cadastrarImagemLaudoController.MensagemExcecao.Severidade, cadastrarImagemLaudoController.MensagemExcecao.Codigo, cadastrarImagemLaudoController.MensagemExcecao.Descricao));
                    }

                    return mensagem;
                }

                // The older version is reloaded from the database. If the reload finds no data,
                // the record is already gone and nothing more is done.
                if (_fotoAntiga != null)
                {
                    mensagem = Foto.TryGet(_fotoAntiga.Id, out _fotoAntiga);
                    if (!mensagem.Sucesso)
                    {
                        if (mensagem.Codigo > 4000)
                        {
                            mensagem = new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemErro.FalhaEnvioFotoLocal, unidadeOrganizacional.CpfCnpj, unidadeOrganizacional.NomeRazaoSocial, ServicoNumero, cadastrarImagemLaudoController.MensagemExcecao.Severidade, cadastrarImagemLaudoController.MensagemExcecao.Codigo, cadastrarImagemLaudoController.MensagemExcecao.Descricao));
                        }

                        return mensagem;
                    }

                    if (!_fotoAntiga.HasData)
                    {
                        return mensagem;
                    }

                    if (!_fotoAntiga.Enviada)
                    {
                        _fotoAntiga.Delete();
                    }
                    else
                    {
                        _fotoAntiga.Corrigida = true;
                    }

                    return Foto.TrySave(ref _fotoAntiga);
                }

                return mensagem;
            }
            catch (System.IO.DirectoryNotFoundException excecao)
            {
                return new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemAlerta.ArquivoFotoNaoEncontrado, excecao.Message));
            }
            catch (Exception excecao)
            {
                return new Mensagem(excecao.Message);
            }
        }

        /// <summary>
        /// Undoes an image change. The new photo's record is deleted only when its file can be
        /// opened exclusively. The older version is then reloaded, has Corrigida cleared and
        /// becomes the current photo again. Without an older version, the current photo is set to
        /// null. _foto is replaced even when the deletion was skipped because the file was locked.
        /// </summary>
        public Mensagem DesfazerAlteracao()
        {
            Mensagem mensagem = new Mensagem();

            if (_foto != null)
            {
                if (!IsFileLocked(new System.IO.FileInfo(_foto.ArquivoFoto)))
                {
                    _foto.Delete();

                    mensagem = Foto.TrySave(ref _foto);
                    if (!mensagem.Sucesso)
                    {
                        return mensagem;
                    }
                }
            }

            if (_fotoAntiga != null)
            {
                mensagem = Foto.TryGet(_fotoAntiga.Id, out _fotoAntiga);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                if (_fotoAntiga.Corrigida)
                {
                    _fotoAntiga.Corrigida = false;
                    mensagem = Foto.TrySave(ref _fotoAntiga);
                    if (!mensagem.Sucesso)
                    {
                        return mensagem;
                    }
                }

                _foto = _fotoAntiga.Clone();
                _fotoAntiga = null;
            }
            else
            {
                _foto = null;
            }

            return mensagem;
        }

        /// <summary>
        /// Tries to open the file with FileShare.None and treats any IOException as locked.
        /// FileNotFoundException is an IOException, so a missing file also returns true, and
        /// DesfazerAlteracao then skips the delete.
        /// </summary>
        private bool IsFileLocked(System.IO.FileInfo arquivo)
        {
            System.IO.FileStream fileStream = null;

            try
            {
                fileStream = arquivo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (System.IO.IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist(has already been processed)
                return true;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Records a FalhaEnvio event for the company with the given message. The application
        /// version is read from the executing assembly's file version, and the database version
        /// comes from the SIVPP connection.
        /// </summary>
        public void RegistrarEvento(Mensagem mensagem)
        {
            string appVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            Evento.RegistrarEvento(mensagem, _empresaId, OperacaoEventoEnum.FalhaEnvio, "StorageUploadFile", SIVPPParametros.NomeAplicacaoSIVPP, string.Empty, "SIVAPP", appVersion, Otimiza.Windows.DatabaseVersion.GetDatabaseVersion("SIVPP", SIVPP.Library.Database.SivppConnection).Version, string.Empty);
        }

        /// <summary>
        /// Rejects an image whose hash already belongs to another photo that is not Corrigida, but
        /// only when the company's photo parameters have ValidarFotos enabled. A null image returns
        /// a new Mensagem without any lookup. On success the last lookup's Mensagem is returned.
        /// </summary>
        public Mensagem ValidarFoto(byte[] imagem)
        {
            if (imagem == null)
            {
                return new Mensagem();
            }

            ParametrosFotosViewListInfo parametrosFotosViewListInfo;
            Mensagem mensagem = ParametrosFotosViewListInfo.TryGetByEmpresaId(_empresaId, out parametrosFotosViewListInfo);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            if (parametrosFotosViewListInfo.Count == 0)
            {
                return new Mensagem(SIVPP_Mensagens.ResourcesFile.MensagemErro.ParametrosFotos_ParametrosFotosNaoEncontrado);
            }

            if (parametrosFotosViewListInfo[0].ValidarFotos)
            {
                FotoViewListInfo fotoViewListInfo;
                mensagem = FotoViewListInfo.TryGetByHash(SIVPP.Library.Fotos.Foto.CalcularHash(imagem), out fotoViewListInfo);
                if (!mensagem.Sucesso)
                {
                    return mensagem;
                }

                foreach (FotoViewChildInfo fotoView in fotoViewListInfo)
                {
                    // Matches on the photo being edited or on the version it replaces are ignored,
                    // so re-validating the same image does not flag itself.
                    if ((_foto == null || fotoView.Id != _foto.Id) && (_fotoAntiga == null || fotoView.Id != _fotoAntiga.Id) && !fotoView.Corrigida)
                    {
                        return new Mensagem(string.Format(SIVPP_Mensagens.ResourcesFile.MensagemAlerta.FotoJaVinculadaNoSistema, fotoView.NumeroOs));
                    }
                }
            }

            return mensagem;
        }

        #endregion

    }
}
