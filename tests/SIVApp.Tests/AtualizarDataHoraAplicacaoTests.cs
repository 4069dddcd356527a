/*
 * Tests ConsultarController.AtualizarDataHoraAplicacao against the service stub that writes into a
 * folder. On success the stub writes servicos/StorageCheck_{company id}.txt with the application
 * and database versions. On failure no file appears, and an Evento row is written to the history
 * database instead. Each test first rebuilds the databases and folders with Banco.Criar, sometimes
 * breaking the sample data with extra SQL.
 */
using SIVApp.Controller;
using Xunit;

namespace SIVApp.Tests
{
    public class AtualizarDataHoraAplicacaoTests
    {
        /// <summary>
        /// The company id from the sample data; the check-in file name is built from it.
        /// </summary>
        const string Empresa = "11111111-0000-0000-0000-000000000001";

        [Fact]
        public void RegistraOCheckInDaEmpresaNoServico()
        {
            Banco.Criar();

            new ConsultarController().AtualizarDataHoraAplicacao();

            var registro = File.ReadAllLines($"servicos/StorageCheck_{Empresa}.txt");
            Assert.Contains("Aplicacao=SIVApp", registro);
            Assert.Contains("VersaoAplicacao=1.0.0", registro);
            Assert.Contains("VersaoBancoSIVPP=3.1.0", registro);
            Assert.Contains("VersaoBancoHistorico=1.0.0", registro);
            // A successful check-in writes no event to the history database.
            Assert.Equal(0L, Banco.Valor(Banco.Historico, "SELECT COUNT(*) FROM Evento"));
        }

        /// <summary>
        /// Each case breaks one input the check-in needs; the expected text is only the tail of the
        /// stored message, because the message also carries other text around the cause.
        /// </summary>
        [Theory]
        [InlineData("DELETE FROM Autenticacao;", "Autenticação não cadastrada para a empresa 12345678000190.")]
        [InlineData("DROP TABLE Autenticacao;", "no such table: Autenticacao'.")]
        [InlineData("UPDATE AcessoLinkServico SET Link = 'sem-pasta';", "Serviço não encontrado: sem-pasta")]
        public void FalhaRegistraEventoNoHistoricoDoSIVPP(string sql, string mensagem)
        {
            Banco.Criar(sql);

            new ConsultarController().AtualizarDataHoraAplicacao();

            Assert.False(File.Exists($"servicos/StorageCheck_{Empresa}.txt"));
            Assert.EndsWith(mensagem, (string)Banco.Valor(Banco.Historico, $"SELECT Mensagem FROM Evento WHERE Sistema = 'SIVPP' AND EmpresaId = '{Empresa}' " +
                                                                          "AND Operacao = 'SelecionarOs' AND Metodo = 'AtualizarDataHoraAplicacao'"));
        }

        [Fact]
        public void SemSIVPPUsaOLoginDaUnidadeERegistraEventoDoSIVWIN()
        {
            // Without the SivPP module row the SIVPP branch is skipped: the unit's login is used,
            // the file is named after Guid.Empty, and the SIVPP version is reported as 0.0.0.
            Banco.Criar("DELETE FROM VersaoBanco WHERE Modulo = 'SivPP'; DELETE FROM Autenticacao;");

            new ConsultarController().AtualizarDataHoraAplicacao();

            Assert.Contains("VersaoBancoSIVPP=0.0.0", File.ReadAllLines($"servicos/StorageCheck_{Guid.Empty}.txt"));

            // An empty unit password makes the service refuse the call, and that failure is logged
            // under Sistema SIVWIN rather than SIVPP.
            Banco.Valor(Banco.Principal, "UPDATE UnidadeOrganizacional SET Senha = ''");
            new ConsultarController().AtualizarDataHoraAplicacao();

            Assert.EndsWith("Login ou senha do serviço não informado.",
                (string)Banco.Valor(Banco.Historico, "SELECT Mensagem FROM Evento WHERE Sistema = 'SIVWIN' AND Metodo = 'AtualizarDataHoraAplicacao'"));
        }
    }
}
