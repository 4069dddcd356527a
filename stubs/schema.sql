-- Tables of the stand-in libraries (stubs/), for the main database and the history database alike.
-- Text compares case-insensitively, as on SQL Server; Guids are lower-case text, dates ISO text.
CREATE TABLE VersaoBanco (Modulo TEXT COLLATE NOCASE PRIMARY KEY, Versao TEXT);

-- PrincipalLibrary
CREATE TABLE UnidadeOrganizacional (Id TEXT COLLATE NOCASE PRIMARY KEY, CpfCnpj TEXT COLLATE NOCASE, NomeRazaoSocial TEXT COLLATE NOCASE,
    NomeIdentificacaoRapida TEXT COLLATE NOCASE, Login TEXT COLLATE NOCASE, Senha TEXT, Ativo INTEGER);
CREATE TABLE Autenticacao (Principal_EmpresaId TEXT COLLATE NOCASE, Login TEXT COLLATE NOCASE, Senha TEXT);

-- Acesso.Library: Produto is the name of a ProdutoEnum value, Link the folder that plays the service
CREATE TABLE AcessoLinkServico (AcessoId TEXT COLLATE NOCASE, Produto TEXT COLLATE NOCASE, Link TEXT);

-- SIV.Library (SIVWIN)
CREATE TABLE ParametrosOperacionais (IdUnidadeOrganizacional TEXT COLLATE NOCASE, PastaFotos TEXT);
CREATE TABLE Inspecao (Id INTEGER PRIMARY KEY, ServicoNumero INTEGER, DescricaoServicoPlacaVeiculo TEXT COLLATE NOCASE, AberturaDataHora TEXT,
    Placa TEXT COLLATE NOCASE, TipoServico TEXT COLLATE NOCASE, TipoCsvNome TEXT COLLATE NOCASE, TipoCsvNomeSerpro TEXT COLLATE NOCASE,
    StatusServico TEXT COLLATE NOCASE, Status INTEGER);
CREATE TABLE FotoManual (Id INTEGER PRIMARY KEY, InspecaoId INTEGER, Descricao TEXT COLLATE NOCASE, FotoTipoId INTEGER, Nome TEXT COLLATE NOCASE,
    Arquivo TEXT);
CREATE TABLE Servico (ServicoNumero INTEGER PRIMARY KEY, TipoCaracteristicaAcessibilidade TEXT COLLATE NOCASE,
    ProjetoSisLitIdentificacao TEXT COLLATE NOCASE);
CREATE TABLE TabelaFotosTipos (Id INTEGER PRIMARY KEY, Descricao TEXT COLLATE NOCASE, CaracteristicaTipo TEXT COLLATE NOCASE);
CREATE TABLE ProjetoImagem (Id INTEGER PRIMARY KEY, ProjetoIdentificacao TEXT COLLATE NOCASE, Descricao TEXT COLLATE NOCASE, Manual INTEGER);

-- SIVPP.Library
CREATE TABLE SIVPP_OrdemServico (Id TEXT COLLATE NOCASE PRIMARY KEY, NumeroSequencialOs INTEGER, Principal_EmpresasId TEXT COLLATE NOCASE,
    Situacao INTEGER);
CREATE TABLE SIVPP_Servicos (Id TEXT COLLATE NOCASE PRIMARY KEY, Descricao TEXT COLLATE NOCASE);
CREATE TABLE SIVPP_Inspecoes (Id TEXT COLLATE NOCASE PRIMARY KEY, SIVPP_OrdemServicoId TEXT COLLATE NOCASE, SIVPP_ServicosId TEXT COLLATE NOCASE,
    AberturaDataHora TEXT, Placa TEXT COLLATE NOCASE, Chassi TEXT COLLATE NOCASE, NumeroEquipamento TEXT COLLATE NOCASE,
    TipoServico TEXT COLLATE NOCASE, DocumentoEmitidoWS INTEGER, LaudoNumero TEXT, LaudoDigitoVerificador TEXT);
CREATE TABLE SIVPP_Equipamento (SIVPP_OrdemServicoId TEXT COLLATE NOCASE, QuantidadeCompartimentos INTEGER);
CREATE TABLE SIVPP_FotosLocalizacoes (Codigo TEXT COLLATE NOCASE PRIMARY KEY, Descricao TEXT COLLATE NOCASE, RepeteFoto INTEGER);
-- TipoServicoInmetro: 0 CivComCipp, 1 Cipp, 2 Civ, 3 Descontaminacao
CREATE TABLE SIVPP_ServicosLocalizacoes (SIVPP_ServicosId TEXT COLLATE NOCASE, TipoServicoInmetro INTEGER, Codigo TEXT COLLATE NOCASE);
CREATE TABLE SIVPP_ParametrosFotos (Id TEXT COLLATE NOCASE PRIMARY KEY, Principal_EmpresaId TEXT COLLATE NOCASE, PastaFotos TEXT, ValidarFotos INTEGER);
CREATE TABLE SIVPP_Parametros (Principal_EmpresaId TEXT COLLATE NOCASE, Sivpp_AcessoId TEXT COLLATE NOCASE);
CREATE TABLE SIVPP_Fotos (Id TEXT COLLATE NOCASE PRIMARY KEY, SIVPP_InspecaoId TEXT COLLATE NOCASE, SIVPP_IncluidoUsuarioId TEXT COLLATE NOCASE,
    LocalizacaoCodigo TEXT COLLATE NOCASE, IncluidoUsuarioNome TEXT COLLATE NOCASE, NumeroFoto INTEGER, ImagemNome TEXT COLLATE NOCASE,
    Hash TEXT COLLATE NOCASE, Corrigida INTEGER, Enviada INTEGER, MensagemEmissaoFotoWS TEXT, FalhaEnvioDataHora TEXT, SubPasta TEXT,
    NomeArquivo TEXT, StorageArquivoChave TEXT);

-- History database (SIV.Library and SIVPP.Library events)
CREATE TABLE Evento (DataHora TEXT, Sistema TEXT COLLATE NOCASE, EmpresaId TEXT COLLATE NOCASE, Operacao TEXT COLLATE NOCASE, Mensagem TEXT,
    Metodo TEXT, Aplicacao TEXT, Descricao TEXT, Usuario TEXT, VersaoAplicacao TEXT, VersaoBanco TEXT, VersaoBancoHistorico TEXT);
