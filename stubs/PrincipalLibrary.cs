// Stand-in for PrincipalLibrary (companies and their authentications), which cannot be had here;
// reads through CoreDatabase.PrincipalConnections[0].
using CoreLibrary;
using OtimizaCoreSF;

namespace PrincipalLibrary.UnidadesOrganizacionais
{
    public class UnidadeOrganizacionalDados
    {
        [Serializable]
        public class UnidadeOrganizacionalInfo
        {
            public static UnidadeOrganizacionalInfo Instance { get; private set; }

            public Guid Id { get; set; }

            public string Login { get; set; }

            public string Senha { get; set; }

            public static Mensagem TryGet(Guid id, out UnidadeOrganizacionalInfo unidade)
            {
                var mensagem = Db.First(out unidade, "Unidade organizacional não encontrada.", CoreDatabase.Principal,
                    "SELECT * FROM UnidadeOrganizacional WHERE Id = @p0", id);
                Instance = unidade;
                return mensagem;
            }
        }
    }

    [Serializable]
    public class UnidadeOrganizacional
    {
        public Guid Id { get; set; }

        public string CpfCnpj { get; set; }

        public string NomeRazaoSocial { get; set; }

        public string NomeIdentificacaoRapida { get; set; }

        public static Mensagem TryGet(Guid id, out UnidadeOrganizacional unidade) =>
            Db.First(out unidade, "Unidade organizacional não encontrada.", CoreDatabase.Principal, "SELECT * FROM UnidadeOrganizacional WHERE Id = @p0", id);
    }

    public class UnidadeOrganizacionalViewChildInfo
    {
        public Guid Id { get; set; }

        public string CpfCnpj { get; set; }
    }

    public class UnidadeOrganizacionalViewListInfo : List<UnidadeOrganizacionalViewChildInfo>
    {
        public static Mensagem TryGet(string filtro, out UnidadeOrganizacionalViewListInfo lista, bool somenteLeitura) =>
            Db.Fill(out lista, CoreDatabase.Principal, "SELECT * FROM UnidadeOrganizacional WHERE " + filtro);
    }
}

namespace PrincipalLibrary.Autenticacoes
{
    public class AutenticacaoViewChildInfo
    {
        public string Login { get; set; }

        public string Senha { get; set; }
    }

    public class AutenticacaoViewListInfo : List<AutenticacaoViewChildInfo>
    {
        public static Mensagem TryGetAutenticacaoEmpresaById(Guid empresaId, out AutenticacaoViewListInfo lista) =>
            Db.Fill(out lista, CoreDatabase.Principal, "SELECT * FROM Autenticacao WHERE Principal_EmpresaId = @p0", empresaId);
    }
}
