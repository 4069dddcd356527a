/*
 * Exercises the SIVPP manual photo controllers on inspection 4444… and service order 5001 from the
 * sample data. The grid validates parameters and then lists, limits and deletes photos. The form
 * saves, replaces, undoes, validates and sends photos. Sending goes through the folder-backed
 * service stubs into servicos. xUnit builds a new instance for each test, so the constructor
 * rebuilds the databases and validates the grid every time. Results are checked in the SIVPP_Fotos
 * table through the Fotos helper, and in the files on disk.
 */
using SIVApp.Controller;
using SIVPP.Library.ParametrosFotos;
using SIVPP_Mensagens.ResourcesFile;
using Xunit;

namespace SIVApp.Tests
{
    public class FotoSivppTests
    {
        static readonly Guid Inspecao = Guid.Parse("44444444-0000-0000-0000-000000000001");
        static readonly Guid Empresa = Guid.Parse("11111111-0000-0000-0000-000000000001");
        /// <summary>
        /// Every test reuses this grid, already bound to the inspection and service order.
        /// </summary>
        readonly FotoManualSivppGridController _grid = new FotoManualSivppGridController { InspecaoId = Inspecao, ServicoNumero = 5001 };

        public FotoSivppTests()
        {
            Banco.Criar();
            // Constructing ConsultarController loads the parameters and versions that the photo
            // controllers read.
            Assert.True(new ConsultarController().Initialized);
            // Clearing the singleton makes ValidarParametros load it again from this test's fresh
            // database, which GradeValidaParametrosDaInspecao then asserts.
            ParametrosFoto.Instance = null;
            Assert.True(_grid.ValidarParametros().Sucesso);
        }

        /// <summary>
        /// Saves a new, unsent photo for the sample company, with a jpg image, and returns the form
        /// so that tests can read Foto and FotoAntiga.
        /// </summary>
        static FotoManualSivppFormController SalvarFoto(string nome, string codigo, byte[] imagem)
        {
            var form = new FotoManualSivppFormController();
            form.NewBusinessObject(Inspecao, nome, codigo, null, 1, Empresa);
            Assert.True(form.AtribuirImagem(imagem, "jpg"));
            Assert.True(form.SaveBusinessObject(false).Sucesso);
            return form;
        }

        /// <summary>
        /// Builds SQL by concatenation, so it is only fed literals from these tests.
        /// </summary>
        static object Fotos(string coluna = "COUNT(*)", string filtro = "1 = 1") => Banco.Valor(Banco.Principal, $"SELECT {coluna} FROM SIVPP_Fotos WHERE {filtro}");

        [Fact]
        public void GradeValidaParametrosDaInspecao()
        {
            Assert.Equal("fotos/sivpp", ParametrosFoto.Instance.PastaFotos);
            // Besides checking the parameters, ValidarParametros also fills EmpresaId from the
            // inspection.
            Assert.Equal(Empresa, _grid.EmpresaId);
        }

        [Theory]
        [InlineData("DELETE FROM SIVPP_Inspecoes", "Inspeção 44444444-0000-0000-0000-000000000001 não encontrada.")]
        [InlineData("DELETE FROM SIVPP_OrdemServico", "Ordem de serviço 5001 não encontrada.")]
        [InlineData("DELETE FROM SIVPP_ParametrosFotos", MensagemErro.ParametrosFotos_ParametrosFotosNaoEncontrado)]
        [InlineData("UPDATE SIVPP_ParametrosFotos SET PastaFotos = 'sem-pasta'", MensagemErro.Foto_AcessarPastaFotos)]
        public void GradeRecusaParametrosQueFaltam(string sql, string mensagem)
        {
            // The constructor already validated once, so this call must see the change and fail.
            Banco.Valor(Banco.Principal, sql);

            Assert.Equal(mensagem, _grid.ValidarParametros().Descricao);
        }

        [Fact]
        public void GradeListaFotosELocalizacoes()
        {
            SalvarFoto("Frente", "FRE", new byte[] { 1 });
            SalvarFoto("Tanque 1", "TAN", new byte[] { 2 });

            Assert.True(_grid.ObterFotoViewListInfo(out var fotos).Sucesso);
            Assert.Equal(new[] { ("FRE", 5001), ("TAN", 5001) }, fotos.Select(f => (f.LocalizacaoCodigo, f.NumeroOs)));

            // The location list depends on TipoServico. CIPP yields Frente and Tanque, and the
            // codes with photos come back as FRE and TAN. Outros adds Placa and reports the same
            // photos as FRENTE and TANQUE.
            _grid.TipoServico = "CIPP";
            Assert.True(_grid.ObterFotosLocalizacao(out var localizacoes).Sucesso);
            Assert.Equal(new[] { "Frente", "Tanque" }, localizacoes.Select(l => l.Descricao));
            Assert.Equal(new[] { "FRE", "TAN" }, _grid.LocalizacaoComFotoCadastrada);

            _grid.TipoServico = "Outros";
            Assert.True(_grid.ObterFotosLocalizacao(out localizacoes).Sucesso);
            Assert.Equal(new[] { "Frente", "Tanque", "Placa" }, localizacoes.Select(l => l.Descricao));
            Assert.Equal(new[] { "FRENTE", "TANQUE" }, _grid.LocalizacaoComFotoCadastrada);

            Banco.Valor(Banco.Principal, "DROP TABLE SIVPP_FotosLocalizacoes");
            // A missing table gives an unsuccessful result rather than an exception.
            Assert.False(_grid.ObterFotosLocalizacao(out _).Sucesso);
        }

        [Fact]
        public void GradeLimitaFotosPorLocalizacao()
        {
            // FRE allows one photo. With none it passes with repete false; after one it is
            // refused.
            Assert.True(_grid.VerificaLimiteFotoLocalizacao("FRE", out var repete));
            Assert.False(repete);
            SalvarFoto("Frente", "FRE", new byte[] { 1 });
            Assert.False(_grid.VerificaLimiteFotoLocalizacao("FRE", out _));

            SalvarFoto("Tanque 1", "TAN", new byte[] { 2 });
            // TAN allows a second photo, flagged with repete true; after two it is refused.
            Assert.True(_grid.VerificaLimiteFotoLocalizacao("TAN", out repete));
            Assert.True(repete);
            SalvarFoto("Tanque 2", "TAN", new byte[] { 3 });
            Assert.False(_grid.VerificaLimiteFotoLocalizacao("TAN", out _));
        }

        [Fact]
        public void GradeExcluiSoFotoNaoEnviada()
        {
            var foto = SalvarFoto("Frente", "FRE", new byte[] { 1 }).Foto;
            var enviada = SalvarFoto("Placa", "PLA", new byte[] { 2 }).Foto;
            // The photo is marked as sent directly in the database, because only unsent photos may
            // be deleted.
            Banco.Valor(Banco.Principal, $"UPDATE SIVPP_Fotos SET Enviada = 1 WHERE Id = '{enviada.Id}'");

            _grid.GridViewSelectedKey = foto.Id;
            Assert.True(_grid.DeleteBusinessObject().Sucesso);
            _grid.GridViewSelectedKey = enviada.Id;
            Assert.Equal(MensagemAlerta.Foto_FotoJaEnviada, _grid.DeleteBusinessObject().Descricao);

            // Deleting the unsent photo also removes its file, while the sent photo's row remains.
            Assert.False(File.Exists(foto.ArquivoFoto));
            Assert.Equal(enviada.Id.ToString(), Fotos("GROUP_CONCAT(Id)"));
        }

        [Fact]
        public void FormularioSalvaFotoERecusaNomeRepetidoOuSemImagem()
        {
            var foto = SalvarFoto("Frente", "FRE", new byte[] { 1 }).Foto;

            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(foto.ArquivoFoto));
            var form = new FotoManualSivppFormController();
            // The name is "frente", different from "Frente" only in case, and it is still refused
            // as already used.
            form.NewBusinessObject(Inspecao, "frente", "FRE", new byte[] { 2 }, 2, Empresa);
            Assert.Equal(MensagemAlerta.FotoExtraNomeJaUtilizado, form.SaveBusinessObject(false).Descricao);
            form.NewBusinessObject(Inspecao, "Placa", "PLA", null, 3, Empresa);
            Assert.Equal(Mensagens.MensagemAlerta.FotoNaoInformada, form.SaveBusinessObject(false).Descricao);
            Assert.Equal(1L, Fotos());
        }

        [Fact]
        public void FormularioSubstituiAFotoAntiga()
        {
            var form = SalvarFoto("Frente", "FRE", new byte[] { 1 });
            var antiga = form.Foto;

            // Assigning a new image to a saved photo keeps the old one as FotoAntiga. An unsent
            // old photo is then replaced outright: its file and row are gone.
            Assert.True(form.AtribuirImagem(new byte[] { 2 }, "jpg"));
            Assert.Equal(antiga.Id, form.FotoAntiga.Id);
            Assert.True(form.SaveBusinessObject(false).Sucesso);
            Assert.False(File.Exists(antiga.ArquivoFoto));
            Assert.Equal(form.Foto.Id.ToString(), Fotos("GROUP_CONCAT(Id)"));

            // Once the photo is sent, replacing it keeps the sent row and marks the new one
            // Corrigida. A save with true then adds another row, giving three in all.
            Banco.Valor(Banco.Principal, "UPDATE SIVPP_Fotos SET Enviada = 1");
            form.GetBusinessObject(form.Foto.Id);
            form.AtribuirImagem(new byte[] { 3 }, "jpg");
            Assert.True(form.SaveBusinessObject(false).Sucesso);
            Assert.Equal(1L, Fotos("COUNT(*)", "Corrigida = 1"));

            form.AtribuirImagem(new byte[] { 4 }, "jpg");
            Assert.True(form.SaveBusinessObject(true).Sucesso);
            Assert.Equal(3L, Fotos());
        }

        [Fact]
        public void FormularioDesfazAlteracaoETrazAFotoAntigaDeVolta()
        {
            var form = SalvarFoto("Frente", "FRE", new byte[] { 1 });
            var antiga = form.Foto.Id;
            Banco.Valor(Banco.Principal, "UPDATE SIVPP_Fotos SET Enviada = 1");
            form.GetBusinessObject(antiga);
            form.AtribuirImagem(new byte[] { 2 }, "jpg");
            form.SaveBusinessObject(false);

            // Undo restores the sent photo as the current one, with Corrigida 0, and removes the
            // replacement row.
            Assert.True(form.DesfazerAlteracao().Sucesso);

            Assert.Equal(antiga, form.Foto.Id);
            Assert.Equal(antiga.ToString(), Fotos("Id", "Corrigida = 0"));
            Assert.Equal(1L, Fotos());
        }

        [Fact]
        public void FormularioValidaFotoJaVinculada()
        {
            SalvarFoto("Frente", "FRE", new byte[] { 1 });
            var form = new FotoManualSivppFormController { EmpresaId = Empresa };

            // Bytes identical to a saved photo are refused with that photo's OS number. Other
            // bytes pass, and ValidarFotos = 0 turns the check off.
            Assert.Equal(string.Format(MensagemAlerta.FotoJaVinculadaNoSistema, 5001), form.ValidarFoto(new byte[] { 1 }).Descricao);
            Assert.True(form.ValidarFoto(new byte[] { 2 }).Sucesso);
            Banco.Valor(Banco.Principal, "UPDATE SIVPP_ParametrosFotos SET ValidarFotos = 0");
            Assert.True(form.ValidarFoto(new byte[] { 1 }).Sucesso);
        }

        [Fact]
        public void EnviaFotoPendenteEExcluiAAntiga()
        {
            var form = SalvarFoto("Frente", "FRE", new byte[] { 1 });
            var antiga = form.Foto.Id;
            form.AtribuirImagem(new byte[] { 2 }, "jpg");
            form.SaveBusinessObject(true);
            var foto = form.Foto;

            // Sending copies the image to servicos under StorageArquivoChave and appends the photo
            // to the sample report file Laudo_778899-5.txt. It also marks the new row as sent and
            // deletes the old photo's file.
            Assert.True(form.EnviarImagemPendente().Sucesso);

            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.Combine("servicos", foto.StorageArquivoChave)));
            Assert.StartsWith($"{foto.Id};12345678000190;Exemplo;", File.ReadAllText("servicos/Laudo_778899-5.txt"));
            Assert.Equal($"{foto.Id} 1", Fotos("Id || ' ' || Enviada"));
            Assert.False(File.Exists(Path.Combine("fotos/sivpp", Inspecao.ToString(), antiga + ".jpg")));
        }

        [Fact]
        public void EnvioRecusadoFicaRegistradoNaFoto()
        {
            // A report number of 0 makes the service stub refuse the upload.
            Banco.Valor(Banco.Principal, "UPDATE SIVPP_Inspecoes SET LaudoNumero = '0'");
            var form = SalvarFoto("Frente", "FRE", new byte[] { 1 });
            form.ServicoNumero = "5001";

            Assert.Equal("Número do laudo não informado.", form.EnviarImagemPendente().Descricao);

            // The photo stays unsent, its FalhaEnvioDataHora is set, and the
            // FalhaEnvioFotoWebService text is stored with severity Erro and code 4000.
            Assert.Equal(0L, Fotos("COUNT(*)", "Enviada = 1 OR FalhaEnvioDataHora IS NULL"));
            Assert.StartsWith("Falha no envio da foto ao serviço. Empresa: 12345678000190 - Inspeções Exemplo Ltda. OS: 5001. Severidade: Erro. Código: 4000.",
                (string)Fotos("MensagemEmissaoFotoWS"));
        }

        [Fact]
        public void EnvioSemArquivoDaFoto()
        {
            var form = SalvarFoto("Frente", "FRE", new byte[] { 1 });
            File.Delete(form.Foto.ArquivoFoto);

            // A missing file is reported with its path.
            Assert.Equal(string.Format(MensagemAlerta.ArquivoFotoNaoEncontrado, form.Foto.ArquivoFoto), form.EnviarImagemPendente().Descricao);
        }

        [Fact]
        public void RegistraEventoDeFalhaDeEnvio()
        {
            var form = new FotoManualSivppFormController { EmpresaId = Empresa };

            form.RegistrarEvento(new OtimizaCoreSF.Mensagem("Serviço fora do ar."));

            // The event is logged under SIVPP with the SIVPP database version loaded by the
            // constructor, 3.1.0.
            Assert.Equal("SIVPP FalhaEnvio StorageUploadFile 3.1.0 Serviço fora do ar.", Banco.Valor(Banco.Historico,
                $"SELECT Sistema || ' ' || Operacao || ' ' || Metodo || ' ' || VersaoBanco || ' ' || Mensagem FROM Evento WHERE EmpresaId = '{Empresa}'"));
        }
    }
}
