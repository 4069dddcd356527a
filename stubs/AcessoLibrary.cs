// Stand-in for Acesso.Library (the service links of each product), which cannot be had here.
using OtimizaCoreSF;

namespace Acesso.Library
{
    public static class Database
    {
        public static string AcessoConnection { get; set; }
    }
}

namespace Acesso.Library.AcessosLinksServicos
{
    public enum ProdutoEnum
    {
        Siv_PP_WS,
        SIVPP,
        SIVPPConsultarInspecao
    }

    /// <summary>One link of a product's service; here its address is a local folder.</summary>
    [Serializable]
    public class AcessoLinkServico
    {
        public Guid AcessoId { get; set; }

        public string Link { get; set; }
    }

    public class AcessoLinkServicoViewListInfo
    {
        /// <summary>
        ///     The links of the product for the access; with an empty id, those of the first access that
        ///     has the product, and the id is set.
        /// </summary>
        public static Mensagem TryGet(ref Guid acessoId, ProdutoEnum produto, ref List<AcessoLinkServico> links, ref bool gerenciaMensagemErro)
        {
            var mensagem = Db.Fill(out List<AcessoLinkServico> encontrados, Database.AcessoConnection,
                "SELECT AcessoId, Link FROM AcessoLinkServico WHERE Produto = @p0 AND AcessoId = " +
                "COALESCE(NULLIF(@p1, @p2), (SELECT AcessoId FROM AcessoLinkServico WHERE Produto = @p0 ORDER BY rowid LIMIT 1)) ORDER BY rowid",
                produto.ToString(), acessoId, Guid.Empty);
            if (!mensagem.Sucesso)
            {
                return mensagem;
            }

            links = encontrados;
            if (links.Count > 0)
            {
                acessoId = links[0].AcessoId;
            }

            return mensagem;
        }
    }
}
