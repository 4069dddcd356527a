// Stand-in for SIVPPWebServiceController, the client of the SIVPP web services: those are a server
// that cannot be had here, so a service link's address names a local folder that plays the service.
using Acesso.Library.AcessosLinksServicos;
using Otimiza;
using OtimizaCoreSF;

namespace SIVPPWebServiceController
{
    internal static class ServicoPasta
    {
        /// <summary>Runs <paramref name="gravar"/> in the folder of the first link; fails when there is no link, login or password, or no folder.</summary>
        internal static Mensagem Chamar(List<AcessoLinkServico> links, string login, string senha, Action<string> gravar)
        {
            if (links == null || links.Count == 0)
            {
                return new Mensagem("Link do serviço não cadastrado.");
            }

            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(senha))
            {
                return new Mensagem("Login ou senha do serviço não informado.");
            }

            if (!Directory.Exists(links[0].Link))
            {
                return new Mensagem("Serviço não encontrado: " + links[0].Link);
            }

            return Db.Try(() => gravar(links[0].Link));
        }
    }

    public class StorageCheckController
    {
        public Mensagem MensagemRetorno { get; private set; } = new Mensagem();

        /// <summary>Records the application's date and time and versions for the company.</summary>
        public bool Processar(Guid empresaId, string usuario, string login, string senha, string aplicacao, string versaoAplicacao,
            string versaoBancoSIVPP, string versaoBancoHistorico, List<AcessoLinkServico> links)
        {
            MensagemRetorno = ServicoPasta.Chamar(links, login, senha, pasta => File.WriteAllLines(Path.Combine(pasta, $"StorageCheck_{empresaId}.txt"), new[]
            {
                "DataHora=" + InternalDateTime.Now.ToString("s"), "Usuario=" + usuario, "Aplicacao=" + aplicacao, "VersaoAplicacao=" + versaoAplicacao,
                "VersaoBancoSIVPP=" + versaoBancoSIVPP, "VersaoBancoHistorico=" + versaoBancoHistorico
            }));
            return MensagemRetorno.Sucesso;
        }
    }

    public class StorageUploadController
    {
        public Mensagem MensagemRetorno { get; private set; } = new Mensagem();

        /// <summary>Stores the stream under the storage key.</summary>
        public bool Processar(Guid empresaId, Guid fotoId, string storageArquivoChave, string nomeArquivo, Stream arquivo, string usuario, string login,
            string senha, string aplicacao, string versaoAplicacao, string versaoBanco, List<AcessoLinkServico> links)
        {
            MensagemRetorno = ServicoPasta.Chamar(links, login, senha, pasta =>
            {
                var destino = Path.Combine(pasta, storageArquivoChave);
                Directory.CreateDirectory(Path.GetDirectoryName(destino));
                using var gravado = File.Create(destino);
                arquivo.CopyTo(gravado);
            });
            return MensagemRetorno.Sucesso;
        }
    }

    public class SIVPPCadastrarImagemLaudoController
    {
        public Mensagem MensagemExcecao { get; private set; } = new Mensagem();

        /// <summary>Records the photo against the report (laudo) number; refuses a report number of 0.</summary>
        public bool Processar(string cpfCnpj, string login, string senha, string maquina, string versaoAplicacao, string versaoBanco, Guid fotoId,
            bool fotoLaudo, string nomeIdentificacaoRapida, string aplicacao, int numeroLaudo, int digitoVerificador, List<AcessoLinkServico> links)
        {
            MensagemExcecao = numeroLaudo == 0
                ? new Mensagem("Número do laudo não informado.")
                : ServicoPasta.Chamar(links, login, senha, pasta => File.AppendAllLines(Path.Combine(pasta, $"Laudo_{numeroLaudo}-{digitoVerificador}.txt"),
                    new[] { string.Join(";", fotoId, cpfCnpj, nomeIdentificacaoRapida, maquina, aplicacao, versaoAplicacao, versaoBanco) }));
            return MensagemExcecao.Sucesso;
        }
    }
}
