/*
 * Tests ConsultarController start-up, the inspection search and MainController event forwarding.
 * Each database test calls Banco.Criar first. Constructing ConsultarController then loads the
 * module flags, database versions and unit login into static parameters and singletons, which the
 * assertions read back. The search tests call ConsultarInspecoes and check the order and contents
 * of ListaInspecoes.
 */
using SIVApp.Controller;
using Xunit;

namespace SIVApp.Tests
{
    public class ConsultarControllerTests
    {
        [Fact]
        public void InicializaComOsModulosDoBanco()
        {
            Banco.Criar();

            var controller = new ConsultarController();

            // A good start reads all three integration flags from VersaoBanco, both database
            // versions, and the unit login of the sample data.
            Assert.True(controller.Initialized);
            Assert.True(controller.Mensagem.Sucesso, controller.Mensagem.Descricao);
            Assert.True(SIVAppParametros.PossuiIntegracaoSivWin && SIVAppParametros.PossuiIntegracaoSIVPP && SIVAppParametros.PossuiIntegracaoFinanceiro);
            Assert.Equal("3.1.0", SIVAppParametros.VersaoBancoSIVPP);
            Assert.Equal("1.0.0", SIVAppParametros.VersaoBancoHistorico);
            Assert.Equal("exemplo", PrincipalLibrary.UnidadesOrganizacionais.UnidadeOrganizacionalDados.UnidadeOrganizacionalInfo.Instance.Login);
        }

        [Fact]
        public void FalhaSemOArquivoDoBanco()
        {
            Banco.Criar();
            // The history database file is removed after Criar, so the constructor reports the
            // connection failure and Initialized stays false.
            File.Delete("teste-historico.db");

            var controller = new ConsultarController();

            Assert.False(controller.Initialized);
            Assert.StartsWith("Falha ao conectar ao banco de dados", controller.Mensagem.Descricao);
        }

        [Fact]
        public void ConsultaInspecoesDosDoisSistemasPelaPlacaComMascara()
        {
            Banco.Criar();
            var controller = new ConsultarController();

            // The lowercase, masked plate still matches ABC1234 in the sample data.
            Assert.True(controller.ConsultarInspecoes("abc-1234").Sucesso);

            // Results from SIVWIN and SIVPP are merged into one list, in this expected order.
            Assert.Equal(new[] { "SIVWIN 124", "SIVPP 5001", "SIVWIN 123" }, controller.ListaInspecoes.Select(i => $"{i.Sistema} {i.ServicoNumero}"));
            Assert.Equal("Serpro veicular", controller.ListaInspecoes[0].TipoServico);
            Assert.Equal("5001 - ABC1234 - Veiculos", controller.ListaInspecoes[1].DescricaoServicoPlacaVeiculo);
        }

        [Fact]
        public void ConsultaSemTextoListaAsDezMaisRecentes()
        {
            var inspecoes = string.Join(", ", Enumerable.Range(200, 12).Select(n =>
                $"({n}, {n}, '', '2026-11-{n - 190:00} 08:00:00', 'XYZ{n}', 'NR', 'Inspeção veicular', '', '0', 0)"));
            Banco.Criar($"INSERT INTO Inspecao VALUES {inspecoes};");
            var controller = new ConsultarController();

            Assert.True(controller.ConsultarInspecoes(string.Empty).Sucesso);

            // Twelve added rows plus the sample ones are cut to ten.
            Assert.Equal(10, controller.ListaInspecoes.Count);
            // The sample inspections come ahead of 211, the latest of the added rows.
            Assert.Equal(new[] { 126, 124, 5001, 123, 211 }, controller.ListaInspecoes.Take(5).Select(i => i.ServicoNumero));
        }

        [Fact]
        public void MainControllerRepassaOsEventos()
        {
            // Needs no database: the test only checks that each On... method raises its event with
            // the arguments it was given.
            var controller = new MainController();
            MainController.DialogResultEnun resposta = MainController.DialogResultEnun.ND;
            var carregando = 0;
            controller.MensagemConfirmacaoAfterClose += (sender, e) => resposta = e.DialogResult;
            controller.MensagemCarregandoAfterOpen += (sender, e) => carregando++;

            controller.MensagemConfirmacaoOnAfterClose(this, new MainController.ConfirmacaoEventArgs(MainController.DialogResultEnun.Sim));
            controller.MensagemCarregandoOnAfterOpen(this, EventArgs.Empty);

            Assert.Equal(MainController.DialogResultEnun.Sim, resposta);
            Assert.Equal(1, carregando);
        }
    }
}
