/*
 * Tests for the manual photo controllers: form controllers that create, validate, save and reload
 * a photo for inspection 1 of service 123, and grid controllers that list and delete such photos.
 * A saved photo is checked in two places, as a row in the FotoManual table and as a file under the
 * service's folder, and a rejected save must leave neither. Each test starts from the database
 * that the constructor rebuilds, then drives the controllers only through their public calls and
 * result objects.
 */
using SIVApp.Controller;
using Xunit;

namespace SIVApp.Tests
{
    public class FotoSivwinTests
    {
        /// <summary>
        /// Fixed three-byte payload, so a save followed by a read can be compared byte for byte.
        /// </summary>
        static readonly byte[] Imagem = { 1, 2, 3 };

        /// <summary>
        /// Builds but does not save an accessibility-form controller for service 123 and inspection
        /// 1, asserting NewBusinessObject succeeded before the photo type and image are set on its
        /// FotoManual.
        /// </summary>
        static FotoManualSivwinFormAcessibilidadeController NovaFotoAcessibilidade(int fotoTipoId, string descricao)
        {
            var controller = new FotoManualSivwinFormAcessibilidadeController { ServicoNumeroString = "123" };
            Assert.True(controller.NewBusinessObject(1, descricao).Sucesso);
            controller.FotoManual.FotoTipoId = fotoTipoId;
            controller.FotoManual.Imagem = Imagem;
            return controller;
        }

        /// <summary>
        /// xUnit creates a new instance per test, so Banco.Criar runs before every test and the
        /// ConsultarController assert confirms the rebuilt database is usable before any photo is
        /// handled.
        /// </summary>
        public FotoSivwinTests()
        {
            Banco.Criar();
            Assert.True(new ConsultarController().Initialized);
        }

        [Fact]
        public void FormularioSalvaEObtemAFotoManual()
        {
            var controller = new FotoManualSivwinFormController { ServicoNumeroString = "123" };
            controller.NewBusinessObject(1, "Frente");
            controller.FotoManual.Imagem = Imagem;

            Assert.True(controller.SaveBusinessObject().Sucesso);

            var id = controller.FotoManual.Id;
            // Service number 123 shows up as the six-digit folder 000123, and exactly one file
            // must be there after a single save.
            Assert.Single(Directory.GetFiles("fotos/sivwin/000123"));
            var lida = new FotoManualSivwinFormController();
            Assert.True(lida.GetBusinessObject(id).Sucesso);
            Assert.Equal(("Frente", 1), (lida.FotoManual.Descricao, lida.FotoManual.InspecaoId));
            Assert.Equal(Imagem, lida.FotoManual.Imagem);
        }

        [Fact]
        public void FormularioSemImagemNaoSalva()
        {
            var controller = new FotoManualSivwinFormController { ServicoNumeroString = "123" };
            controller.NewBusinessObject(1, "Frente");

            // With no image set, the save must fail with the missing-photo alert, and the two
            // checks below prove nothing reached disk or the table.
            Assert.Equal(Mensagens.MensagemAlerta.FotoNaoInformada, controller.SaveBusinessObject().Descricao);

            Assert.False(Directory.Exists("fotos/sivwin"));
            Assert.Equal(0L, Banco.Valor(Banco.Principal, "SELECT COUNT(*) FROM FotoManual"));
        }

        [Fact]
        public void AcessibilidadeSalvaUmaFotoPorTipoEPorDescricaoEmOutros()
        {
            var controller = NovaFotoAcessibilidade(1, "Frente");
            Assert.True(controller.SaveBusinessObject().Sucesso);
            var lida = new FotoManualSivwinFormAcessibilidadeController();
            Assert.True(lida.GetBusinessObject(controller.FotoManual.Id).Sucesso);
            Assert.Equal(Imagem, lida.FotoManual.Imagem);

            // Type 1 allows one photo per inspection, so a second one fails whatever its
            // description; type 19 allows several, but only with distinct descriptions, and the
            // lower-case "corrimão" still clashes with "Corrimão", so the match ignores case. Only
            // the three accepted saves remain.
            Assert.Equal(SIVPP_Mensagens.ResourcesFile.MensagemAlerta.FotoExtraNomeJaUtilizado, NovaFotoAcessibilidade(1, "Frente de novo").SaveBusinessObject().Descricao);
            Assert.True(NovaFotoAcessibilidade(19, "Corrimão").SaveBusinessObject().Sucesso);
            Assert.True(NovaFotoAcessibilidade(19, "Piso").SaveBusinessObject().Sucesso);
            Assert.Equal(SIVPP_Mensagens.ResourcesFile.MensagemAlerta.FotoExtraNomeJaUtilizado, NovaFotoAcessibilidade(19, "corrimão").SaveBusinessObject().Descricao);
            Assert.Equal(3L, Banco.Valor(Banco.Principal, "SELECT COUNT(*) FROM FotoManual"));
        }

        [Fact]
        public void GradeListaAsFotosETiposDaInspecao()
        {
            NovaFotoAcessibilidade(1, "Frente").SaveBusinessObject();
            NovaFotoAcessibilidade(19, "Corrimão").SaveBusinessObject();
            var grid = new FotoManualSivwinGridController { InspecaoId = 1, ServicoNumero = 123 };

            Assert.True(grid.ObterFotosManualList(out var fotos).Sucesso);
            Assert.Equal(new[] { "Frente", "Corrimão" }, fotos.Select(f => f.Descricao));

            grid.ObterFotosCadastradaSivWin();
            // The located-photo list holds the descriptions upper-cased, in save order.
            Assert.Equal(new[] { "FRENTE", "CORRIMÃO" }, grid.LocalizacaoComFotoCadastrada);

            Assert.True(grid.ObterFotosAcessibilidadeManualList(out var tipos).Sucesso);
            Assert.Equal(new[] { "Frente", "Painel", "Outros" }, tipos.Select(t => t.Descricao));
            Assert.Equal(new[] { 1, 19 }, grid.LocalizacaoComFotoCadastradaAcessibilidade);

            Assert.True(grid.ObterPorProjeto(out var imagens).Sucesso);
            Assert.Equal(new[] { "Lateral" }, imagens.Select(i => i.Descricao));
            Assert.Equal(new[] { 1, 19 }, grid.LocalizacaoComFotoCadastradaSisLit);

            // Dropping both tables makes the type and project queries fail, which must come back
            // as an unsuccessful result rather than an exception.
            Banco.Valor(Banco.Principal, "DROP TABLE TabelaFotosTipos; DROP TABLE ProjetoImagem");
            Assert.False(grid.ObterFotosAcessibilidadeManualList(out _).Sucesso);
            Assert.False(grid.ObterPorProjeto(out _).Sucesso);
        }

        [Fact]
        public void GradeRecusaNumeroDeServicoDesconhecido()
        {
            var grid = new FotoManualSivwinGridController { InspecaoId = 1, ServicoNumero = 999 };
            // An unknown service number yields the not-found alert with the number formatted in,
            // identical for both queries.
            var esperada = string.Format(Mensagens.MensagemAlerta.OrdemServicoNumeroNaoEncontrado, 999);

            Assert.Equal(esperada, grid.ObterFotosAcessibilidadeManualList(out _).Descricao);
            Assert.Equal(esperada, grid.ObterPorProjeto(out _).Descricao);
        }

        [Fact]
        public void GradesExcluemArquivoERegistro()
        {
            var primeira = NovaFotoAcessibilidade(1, "Frente");
            primeira.SaveBusinessObject();
            var segunda = NovaFotoAcessibilidade(2, "Painel");
            segunda.SaveBusinessObject();

            // Both grid controller types delete the selected photo by its key, removing the file
            // as well as the row.
            Assert.True(new FotoManualSivwinGridController { GridViewSelectedKey = primeira.FotoManual.Id }.DeleteBusinessObject().Sucesso);
            Assert.True(new FotoManualSIVWINSISLITGridController { GridViewSelectedKey = segunda.FotoManual.Id }.DeleteBusinessObject().Sucesso);

            Assert.Empty(Directory.GetFiles("fotos/sivwin/000123"));
            Assert.Equal(0L, Banco.Valor(Banco.Principal, "SELECT COUNT(*) FROM FotoManual"));
        }
    }
}
