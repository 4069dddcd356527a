// Stand-in for the SIVPP_Mensagens library (the SIVPP resource files), which cannot be had here.
namespace SIVPP_Mensagens.ResourcesFile
{
    public static class MensagemErro
    {
        public const string Geral_FalhaNaoEsperada = "Falha não esperada ao {0}: {1}";
        public const string Inspecao_InspecaoNaoEncontrada = "Inspeção {0} não encontrada.";
        public const string OrdemServico_OrdemServicoNaoEncontrada = "Ordem de serviço {0} não encontrada.";
        public const string ParametrosFotos_ParametrosFotosNaoEncontrado = "Parâmetros de fotos não encontrados.";
        public const string Foto_FalhaAoAutenticarPasta = "Falha ao autenticar no domínio {0} da pasta de fotos: {1}";
        public const string Foto_AcessarPastaFotos = "Não foi possível acessar a pasta de fotos.";
        public const string Geral_FalhaAoConsultar = "Falha ao consultar {0}: {1}";
        public const string FalhaEnvioFotoWebService = "Falha no envio da foto ao serviço. Empresa: {0} - {1}. OS: {2}. Severidade: {3}. Código: {4}. {5}";
        public const string FalhaEnvioFotoLocal = "Falha ao registrar localmente o envio da foto. Empresa: {0} - {1}. OS: {2}. Severidade: {3}. Código: {4}. {5}";
    }

    public static class MensagemAlerta
    {
        public const string AutenticacaoNaoCadastrada = "Autenticação não cadastrada para a empresa {0}.";
        public const string FotoExtraNomeJaUtilizado = "Já existe uma foto com este nome nesta inspeção.";
        public const string Foto_FotoJaEnviada = "A foto já foi enviada e não pode ser excluída.";
        public const string ArquivoFotoNaoEncontrado = "Arquivo da foto não encontrado: {0}";
        public const string FotoJaVinculadaNoSistema = "Esta foto já está vinculada à OS {0}.";
    }
}
