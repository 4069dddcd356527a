// Internal helper of the stand-ins in stubs/ (not a library of its own): opens the SQLite file
// that a connection string names, runs a query and fills rows by column name.
using System.Collections;
using System.Globalization;
using Microsoft.Data.Sqlite;
using OtimizaCoreSF;

internal static class Db
{
    internal static SqliteConnection Open(string connectionString)
    {
        if (string.IsNullOrEmpty(connectionString))
        {
            throw new InvalidOperationException("Conexão com o banco de dados não configurada.");
        }

        var builder = new SqliteConnectionStringBuilder(connectionString) { Mode = SqliteOpenMode.ReadWrite, Pooling = false };
        var conexao = new SqliteConnection(builder.ToString());
        conexao.Open();
        return conexao;
    }

    /// <summary>Runs the statement; answers the first column of the first row, if any.</summary>
    internal static object Execute(string connectionString, string sql, params object[] valores)
    {
        using var conexao = Open(connectionString);
        return Command(conexao, sql, valores).ExecuteScalar();
    }

    internal static List<T> Rows<T>(string connectionString, string sql, params object[] valores)
    {
        return Rows(typeof(T), connectionString, sql, valores).Cast<T>().ToList();
    }

    /// <summary>Fills a list type with the rows of the query.</summary>
    internal static Mensagem Fill<L>(out L lista, string connectionString, string sql, params object[] valores) where L : IList, new()
    {
        var resultado = lista = new L();
        var tipo = typeof(L).GetInterface("IList`1").GetGenericArguments()[0];
        return Try(() =>
        {
            foreach (var linha in Rows(tipo, connectionString, sql, valores))
            {
                resultado.Add(linha);
            }
        });
    }

    /// <summary>The first row of the query; a failure with <paramref name="naoEncontrado"/> when there is none.</summary>
    internal static Mensagem First<T>(out T item, string naoEncontrado, string connectionString, string sql, params object[] valores) where T : class
    {
        T encontrado = null;
        var mensagem = Try(() => encontrado = (T)Rows(typeof(T), connectionString, sql, valores).FirstOrDefault());
        item = encontrado;
        return mensagem.Sucesso && encontrado == null ? new Mensagem(naoEncontrado) : mensagem;
    }

    /// <summary>Inserts the row, or replaces the one with the same key.</summary>
    internal static void Save(string connectionString, string tabela, object linha, params string[] colunas)
    {
        Execute(connectionString,
            $"INSERT OR REPLACE INTO {tabela} ({string.Join(", ", colunas)}) VALUES ({string.Join(", ", colunas.Select((c, i) => "@p" + i))})",
            colunas.Select(c => linha.GetType().GetProperty(c).GetValue(linha)).ToArray());
    }

    /// <summary>An event row in the history database.</summary>
    internal static Mensagem Evento(string connectionString, string sistema, Guid? empresaId, Enum operacao, Mensagem mensagem, params string[] valores)
    {
        var linha = new object[] { DateTime.Now, sistema, empresaId, operacao.ToString(), mensagem.Descricao }.Concat(valores).ToArray();
        return Try(() => Execute(connectionString,
            "INSERT INTO Evento (DataHora, Sistema, EmpresaId, Operacao, Mensagem, Metodo, Aplicacao, Descricao, Usuario, VersaoAplicacao, VersaoBanco, VersaoBancoHistorico) " +
            $"VALUES ({string.Join(", ", linha.Select((v, i) => "@p" + i))})", linha));
    }

    internal static Mensagem Try(Action acao)
    {
        try
        {
            acao();
            return new Mensagem();
        }
        catch (Exception excecao)
        {
            return new Mensagem(excecao.Message, excecao);
        }
    }

    static SqliteCommand Command(SqliteConnection conexao, string sql, object[] valores)
    {
        var comando = conexao.CreateCommand();
        comando.CommandText = sql;
        for (var i = 0; i < valores.Length; i++)
        {
            comando.Parameters.AddWithValue("@p" + i, valores[i] switch
            {
                null => DBNull.Value,
                Guid guid => guid.ToString(),
                DateTime data => data.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                Enum enumerado => Convert.ToInt32(enumerado),
                var valor => valor
            });
        }

        return comando;
    }

    static List<object> Rows(Type tipo, string connectionString, string sql, object[] valores)
    {
        using var conexao = Open(connectionString);
        using var leitor = Command(conexao, sql, valores).ExecuteReader();
        var linhas = new List<object>();
        while (leitor.Read())
        {
            var linha = Activator.CreateInstance(tipo, true);
            for (var i = 0; i < leitor.FieldCount; i++)
            {
                var propriedade = tipo.GetProperty(leitor.GetName(i));
                if (propriedade != null && propriedade.CanWrite)
                {
                    propriedade.SetValue(linha, FromDb(leitor.GetValue(i), propriedade.PropertyType));
                }
            }

            linhas.Add(linha);
        }

        return linhas;
    }

    static object FromDb(object valor, Type tipo)
    {
        tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
        if (valor is DBNull)
        {
            return null;
        }

        if (tipo == typeof(Guid))
        {
            return Guid.Parse((string)valor);
        }

        if (tipo == typeof(DateTime))
        {
            return DateTime.Parse((string)valor, CultureInfo.InvariantCulture);
        }

        return tipo.IsEnum ? Enum.ToObject(tipo, valor) : Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture);
    }
}
