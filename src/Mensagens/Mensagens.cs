namespace SIVApp.Mensagens
{
    /// <summary>
    ///     Mensagens de alerta do SIVApp.
    /// </summary>
    public static class MensagemAlerta
    {
        public const string FotoNaoInformada = "Foto não informada.";

        public const string OrdemServicoNumeroNaoEncontrado = "Ordem de serviço número {0} não encontrada.";
    }

    /// <summary>
    ///     Mensagens de erro do SIVApp.
    /// </summary>
    public static class MensagemErro
    {
        public const string Geral_FalhaAoConectarBancoDados = "Falha ao conectar ao banco de dados: {0}";
    }
}
