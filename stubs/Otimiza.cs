// Stand-in for the maker's framework libraries (OtimizaCoreSF, OtimizaCoreWebController, Otimiza,
// Otimiza.Windows, Otimiza.Windows.UI.DatabaseControl.Core, OtimizaCsla, CoreLibrary), which cannot be had here.
using OtimizaCoreSF;

namespace OtimizaCoreSF
{
    /// <summary>The result of an operation: success, or a failure with its text.</summary>
    [Serializable]
    public class Mensagem
    {
        public Mensagem()
        {
            Sucesso = true;
            Severidade = "Sucesso";
            Descricao = string.Empty;
        }

        public Mensagem(string descricao) : this(descricao, null)
        {
        }

        /// <summary>A failure; one that carries an exception is a local or database failure (Codigo above 4000).</summary>
        public Mensagem(string descricao, Exception excecao)
        {
            Descricao = descricao;
            Severidade = "Erro";
            Codigo = excecao == null ? 4000 : 5000;
        }

        public bool Sucesso { get; }

        public int Codigo { get; }

        public string Descricao { get; }

        public string Severidade { get; }

        public string ResourceValue => Descricao;

        public override string ToString() => Descricao;
    }
}

namespace OtimizaCoreWebController
{
    public class InitializeEventArgs : EventArgs
    {
        public bool Initialized { get; set; }
    }

    /// <summary>Base of the web controllers: the web framework initialises a controller when it creates it.</summary>
    [Serializable]
    public abstract class WebControllerBase<T> where T : WebControllerBase<T>
    {
        protected WebControllerBase()
        {
            var e = new InitializeEventArgs();
            Initialize(e);
            Initialized = e.Initialized;
        }

        /// <summary>Whether <see cref="Initialize"/> reported the controller ready.</summary>
        public bool Initialized { get; }

        protected virtual void Initialize(InitializeEventArgs e)
        {
        }
    }
}

namespace Otimiza
{
    public static class StringExtensions
    {
        /// <summary>The text with only its letters and digits (ABC-1234 gives ABC1234).</summary>
        public static string RemoveMask(this string texto) => new string(texto.Where(char.IsLetterOrDigit).ToArray());
    }

    public static class InternalDateTime
    {
        public static DateTime Now => DateTime.Now;
    }

    public enum LogonType
    {
        NewCredentials = 9
    }

    public enum LogonProvider
    {
        WinNT50 = 3
    }

    /// <summary>Plain stand-in: Windows log-on to a network folder; folders here need none, so Enter does nothing.</summary>
    public class ImpersonationContext
    {
        public ImpersonationContext(string dominio, string usuario, string senha, LogonType logonType, LogonProvider logonProvider)
        {
        }

        public void Enter()
        {
        }
    }
}

namespace OtimizaCsla
{
    public static class FilterParser
    {
        /// <summary>The filter with the values put in, quotes in text doubled.</summary>
        public static string Format(string filtro, object[] valores) =>
            string.Format(filtro, valores.Select(v => v is string texto ? texto.Replace("'", "''") : v).ToArray());
    }
}

namespace Otimiza.Windows
{
    /// <summary>A module's row in the database's version table.</summary>
    public class DatabaseVersion
    {
        public string Version { get; private set; } = string.Empty;

        public bool ModuloExistente { get; private set; }

        public static DatabaseVersion GetDatabaseVersion(string modulo, string connectionString)
        {
            var versao = Db.Execute(connectionString, "SELECT Versao FROM VersaoBanco WHERE Modulo = @p0", modulo) as string;
            return new DatabaseVersion { Version = versao ?? string.Empty, ModuloExistente = versao != null };
        }
    }
}

namespace Otimiza.Windows.UI.DatabaseControl.Core
{
    public static class DatabaseConnection
    {
        /// <summary>Opens the database; throws when it cannot.</summary>
        public static void TestarConexao(string connectionString, bool lancarExcecao)
        {
            Db.Open(connectionString).Dispose();
        }
    }
}

namespace CoreLibrary
{
    public static class CoreDatabase
    {
        public static string[] PrincipalConnections { get; set; }

        public static string[] HistoricoConnections { get; set; }

        internal static string Principal => PrincipalConnections?.FirstOrDefault();
    }
}
