/*
 * Holds process-wide settings read at startup. Connection strings and the application version come
 * from AppSettings, while the integration flags and module database versions are filled in by the
 * Verificar methods. Those methods probe the main database for the SivWin, SivPP and Financeiro
 * modules and, when one exists, hand the connection strings to that module's library statics.
 * Until the matching Verificar method has run, each flag reads false and each dependent version
 * reads "0.0.0". All state is static, so the whole process shares it.
 */
using System;
using OtimizaCoreSF;
using SIVApp.Mensagens;
using Otimiza.Windows.UI.DatabaseControl.Core;
using SIV.Library;
using Otimiza.Windows;
using System.Configuration;
using CoreLibrary;
using Acesso.Library;

namespace SIVApp.Controller
{
    /// <summary>
    /// Parâmetros do SIVApp carregados na inicialização
    /// </summary>
    public class SIVAppParametros
    {
        public static bool PossuiIntegracaoSIVPP { get { return _possuiIntegracaoSIVPP; } }
        private static bool _possuiIntegracaoSIVPP = false;

        public static bool PossuiIntegracaoSivWin { get { return _possuiIntegracaoSivWin; } }
        private static bool _possuiIntegracaoSivWin = false;

        public static bool PossuiIntegracaoFinanceiro { get { return _possuiIntegracaoFinanceiro; } }
        private static bool _possuiIntegracaoFinanceiro = false;

        public static string OtimizaConnectionString
        {
            get { return ConfigurationManager.AppSettings["OtimizaConnectionString"]; }
        }

        public static string OtimizaHistoricosConnectionString
        {
            get { return ConfigurationManager.AppSettings["OtimizaHistoricosConnectionString"]; }
        }

        public static string UsuarioSIVApp
        {
            get { return "Sistema SIVApp"; }
        }

        public static string NomeAplicacaoSIVApp
        {
            get { return "SIVApp"; }
        }

        /// <summary>
        /// Cached after the first non-empty read. If the setting is missing, AppSettings is read
        /// again on every access.
        /// </summary>
        private static string _versaoAplicacaoSIVApp = string.Empty;
        public static string VersaoAplicacaoSIVApp
        {
            get
            {
                if (string.IsNullOrEmpty(_versaoAplicacaoSIVApp))
                {
                    _versaoAplicacaoSIVApp = System.Configuration.ConfigurationManager.AppSettings["VersaoAplicacao"];
                }
                return _versaoAplicacaoSIVApp;
            }
        }

        private static string _versaoBancoSIVWIN = string.Empty;
        public static string VersaoBancoSIVWIN
        {
            get
            {
                // Returns "0.0.0" instead of the stored value when the module is absent, so an
                // absent module still shows a version string.
                if (!PossuiIntegracaoSivWin) return "0.0.0";
                return _versaoBancoSIVWIN;
            }
        }

        private static string _versaoBancoSIVPP = string.Empty;
        public static string VersaoBancoSIVPP
        {
            get
            {
                if (!PossuiIntegracaoSIVPP) return "0.0.0";
                return _versaoBancoSIVPP;
            }
        }

        private static string _versaoBancoHistorico = string.Empty;
        public static string VersaoBancoHistorico
        {
            get
            {
                // Without a history connection string no lookup is attempted. Otherwise the
                // version is fetched once from the "Historico" module and cached, unless the
                // lookup returns an empty value, in which case it is fetched again next time.
                if (string.IsNullOrEmpty(SIVAppParametros.OtimizaHistoricosConnectionString)) return "0.0.0";
                if (string.IsNullOrEmpty(_versaoBancoHistorico))
                {
                    _versaoBancoHistorico = DatabaseVersion.GetDatabaseVersion("Historico", OtimizaHistoricosConnectionString).Version;
                }
                return _versaoBancoHistorico;
            }
        }
        
        /// <summary>
        /// Tests the main connection string first, then the history one. The first failure stops
        /// the check, and its exception message is formatted into the returned Mensagem. On
        /// success, a Mensagem built with no arguments is returned.
        /// </summary>
        public static Mensagem VerificarConexaoBancoDados()
        {
            Mensagem retorno = new Mensagem();

            try
            {
                DatabaseConnection.TestarConexao(OtimizaConnectionString, true); 
                DatabaseConnection.TestarConexao(OtimizaHistoricosConnectionString, true);
                return retorno;
            }
            catch (Exception ex)
            {
                return new Mensagem(string.Format(MensagemErro.Geral_FalhaAoConectarBancoDados, ex.Message));                
            }
        }

        public static void VerificarIntegracaoSivWin()
        {
            try
            {
                DatabaseVersion bancoAtual = DatabaseVersion.GetDatabaseVersion("SivWin", OtimizaConnectionString);

                // The flag and version change only when the module exists. If it does not, earlier
                // values stay as they were.
                if (bancoAtual.ModuloExistente)
                {
                    //Temporariamente como configuração de AppConfig passando para o método estático
                    _possuiIntegracaoSivWin = bancoAtual.ModuloExistente;

                    SIV.Library.Database.ITLConnection = OtimizaConnectionString;
                    SIV.Library.Database.HistoricoConnection = OtimizaHistoricosConnectionString; 

                    _versaoBancoSIVWIN = bancoAtual.Version;
                }

            }
            catch (Exception)
            {
                // Any failure while reading the module version, including an unreachable database,
                // turns the integration off and is not passed on to the caller.
                _possuiIntegracaoSivWin = false;                
            }
        }

        public static void VerificarIntegracaoSIVPP()
        {
            try
            {
                DatabaseVersion bancoAtual = DatabaseVersion.GetDatabaseVersion("SivPP", OtimizaConnectionString);

                if (bancoAtual.ModuloExistente)
                {
                    //Temporariamente como configuração de AppConfig passando para o método estático
                    _possuiIntegracaoSIVPP = bancoAtual.ModuloExistente;

                    // The same main connection string serves both the SivPP database and its REST
                    // log connection.
                    SIVPP.Library.Database.SivppConnection = OtimizaConnectionString;
                    SIVPP.Library.Database.SivppHistoricoConnection = OtimizaHistoricosConnectionString;
                    SIVPP.Library.Database.RestWSLogConnection = OtimizaConnectionString;

                    _versaoBancoSIVPP = bancoAtual.Version;
                }

            }
            catch (Exception)
            {
                _possuiIntegracaoSIVPP = false;
            }
        }

        public static void VerificarIntegracaoFinanceiro()
        {
            try
            {
                DatabaseVersion bancoAtual = DatabaseVersion.GetDatabaseVersion("Financeiro", OtimizaConnectionString);

                if (bancoAtual.ModuloExistente)
                {
                    //Temporariamente como configuração de AppConfig passando para o método estático
                    _possuiIntegracaoFinanceiro = bancoAtual.ModuloExistente;

                    // Each connection list holds a single string. Unlike the other modules, no
                    // database version is stored for Financeiro.
                    CoreDatabase.PrincipalConnections = new string[] { OtimizaConnectionString};
                    CoreDatabase.HistoricoConnections = new string[] { OtimizaHistoricosConnectionString};
                    Acesso.Library.Database.AcessoConnection = OtimizaConnectionString;
                }

            }
            catch (Exception)
            {
                _possuiIntegracaoFinanceiro = false;
            }
        }
    }
}
