/*
 * Rebuilds the test environment from scratch before each test. Criar clears the parameter statics,
 * empties the fotos and servicos folders, and recreates both SQLite files from scripts stored
 * beside the test assembly. Valor runs ad hoc SQL, both for setup and for checks. Every test
 * rewrites the same files, folders and static fields, so the assembly attribute below turns off
 * parallel test runs.
 */
using System.Configuration;
using System.Reflection;
using Microsoft.Data.Sqlite;
using SIVApp.Controller;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SIVApp.Tests
{
    /// <summary>The test databases (named by testhost.dll.config) and folders, made anew for each test.</summary>
    static class Banco
    {
        public static readonly string Principal = ConfigurationManager.AppSettings["OtimizaConnectionString"];
        public static readonly string Historico = ConfigurationManager.AppSettings["OtimizaHistoricosConnectionString"];

        /// <summary>Both databases from stubs/schema.sql, the main one with stubs/sample.sql and <paramref name="sql"/>; the application not yet started.</summary>
        public static void Criar(string sql = "")
        {
            // Each non-public static field must be bool or accept a string, otherwise SetValue
            // throws.
            foreach (var campo in typeof(SIVAppParametros).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                campo.SetValue(null, campo.FieldType == typeof(bool) ? false : string.Empty);
            }

            foreach (var pasta in new[] { "fotos", "servicos" })
            {
                if (Directory.Exists(pasta))
                {
                    Directory.Delete(pasta, true);
                }
            }

            Directory.CreateDirectory("fotos/sivpp");
            Directory.CreateDirectory("servicos");
            var schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"));
            // The test's SQL runs last, so it can delete or change sample rows.
            Recriar(Principal, schema + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql")) + sql);
            // The history database gets the schema and only the row that yields
            // VersaoBancoHistorico 1.0.0.
            Recriar(Historico, schema + "INSERT INTO VersaoBanco VALUES ('Historico', '1.0.0');");
        }

        /// <summary>The first column of the first row.</summary>
        public static object Valor(string connectionString, string sql)
        {
            // Pooling=False really closes the file, so Recriar can delete it later.
            using var conexao = new SqliteConnection(connectionString + ";Pooling=False");
            conexao.Open();
            using var comando = new SqliteCommand(sql, conexao);
            // Recriar passes whole scripts through here; for those the returned value is ignored.
            return comando.ExecuteScalar();
        }

        static void Recriar(string connectionString, string sql)
        {
            // The file is deleted first so that opening the connection starts from an empty
            // database.
            File.Delete(new SqliteConnectionStringBuilder(connectionString).DataSource);
            Valor(connectionString, sql);
        }
    }
}
