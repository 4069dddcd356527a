// Stand-in for SIVPP.Library, which cannot be had here; reads through SIVPP.Library.Database.
using System.Security.Cryptography;
using Csla;
using OtimizaCoreSF;
using SIVPP.Library.Listas;
using SIVPP.Library.ParametrosFotos;

namespace SIVPP.Library
{
    public static class Database
    {
        public static string SivppConnection { get; set; }

        public static string SivppHistoricoConnection { get; set; }

        public static string RestWSLogConnection { get; set; }
    }

    /// <summary>Settings of SIVPP: the photo folder needs no log-on here.</summary>
    public static class SIVPPParametros
    {
        public static bool PastaFotosRequerAutenticacao { get; set; }

        public static string PastaFotosDominio { get; set; } = string.Empty;

        public static string PastaFotosUsuario { get; set; } = string.Empty;

        public static string PastaFotosSenha { get; set; } = string.Empty;

        public static string NomeAplicacaoSIVPP { get; set; } = "SIVPP";
    }
}

namespace SIVPP.Library.Listas
{
    public enum StatusOrdemServicoEnum
    {
        Aberta,
        Fechada,
        Cancelada
    }

    public enum TipoServicoInmetroEnum
    {
        CivComCipp,
        Cipp,
        Civ,
        Descontaminacao
    }
}

namespace SIVPP.Library.Eventos
{
    public enum OperacaoEventoEnum
    {
        SelecionarOs,
        FalhaEnvio
    }

    public static class Evento
    {
        public static Mensagem RegistrarEvento(Mensagem mensagem, Guid empresaId, OperacaoEventoEnum operacao, string metodo, string aplicacao,
            string descricao, string usuario, string versaoAplicacao, string versaoBanco, string versaoBancoHistorico) =>
            Db.Evento(Database.SivppHistoricoConnection, "SIVPP", empresaId, operacao, mensagem, metodo, aplicacao, descricao, usuario,
                versaoAplicacao, versaoBanco, versaoBancoHistorico);
    }
}

namespace SIVPP.Library.Fotos
{
    /// <summary>A photo of an inspection: its row, and its image file in the photo folder of <see cref="ParametrosFoto.Instance"/>.</summary>
    [Serializable]
    public class Foto : BusinessBase<Foto>
    {
        static readonly string[] Colunas =
        {
            "Id", "SIVPP_InspecaoId", "SIVPP_IncluidoUsuarioId", "LocalizacaoCodigo", "IncluidoUsuarioNome", "NumeroFoto", "ImagemNome", "Hash",
            "Corrigida", "Enviada", "MensagemEmissaoFotoWS", "FalhaEnvioDataHora", "SubPasta", "NomeArquivo", "StorageArquivoChave"
        };

        public Guid Id { get; set; }

        public Guid SIVPP_InspecaoId { get; set; }

        public Guid SIVPP_IncluidoUsuarioId { get; set; }

        public string LocalizacaoCodigo { get; set; }

        public string IncluidoUsuarioNome { get; set; }

        public int NumeroFoto { get; set; }

        public string ImagemNome { get; set; }

        public byte[] Imagem { get; set; }

        public string Hash { get; set; }

        public bool Corrigida { get; set; }

        public bool Enviada { get; set; }

        public string MensagemEmissaoFotoWS { get; set; }

        public DateTime? FalhaEnvioDataHora { get; set; }

        public string SubPasta { get; set; }

        public string NomeArquivo { get; set; }

        public string StorageArquivoChave { get; set; }

        public string ArquivoFoto => Path.Combine(ParametrosFoto.Instance.PastaFotos, SubPasta, NomeArquivo);

        public bool HasData { get; private set; } = true;

        public static Mensagem TryNew(Guid inspecaoId, Guid usuarioId, string localizacaoCodigo, string usuarioNome, int numeroFoto, ref Foto foto)
        {
            var id = Guid.NewGuid();
            foto = new Foto
            {
                Id = id, SIVPP_InspecaoId = inspecaoId, SIVPP_IncluidoUsuarioId = usuarioId, LocalizacaoCodigo = localizacaoCodigo,
                IncluidoUsuarioNome = usuarioNome, NumeroFoto = numeroFoto, SubPasta = inspecaoId.ToString(), NomeArquivo = id + ".jpg",
                StorageArquivoChave = $"{inspecaoId}/{id}.jpg"
            };
            return new Mensagem();
        }

        /// <summary>The photo, with its image; <see cref="HasData"/> is false when there is no such photo.</summary>
        public static Mensagem TryGet(Guid id, out Foto foto)
        {
            Foto encontrada = null;
            var mensagem = Db.Try(() =>
            {
                encontrada = Db.Rows<Foto>(Database.SivppConnection, "SELECT * FROM SIVPP_Fotos WHERE Id = @p0", id).FirstOrDefault() ?? new Foto { HasData = false };
                encontrada.IsNew = !encontrada.HasData;
                if (encontrada.HasData && File.Exists(encontrada.ArquivoFoto))
                {
                    encontrada.Imagem = File.ReadAllBytes(encontrada.ArquivoFoto);
                }
            });
            foto = encontrada;
            return mensagem;
        }

        /// <summary>Saves the row and the image file; after <c>Delete()</c>, removes both.</summary>
        public static Mensagem TrySave(ref Foto foto)
        {
            var salvar = foto;
            return Db.Try(() =>
            {
                if (salvar.IsDeleted)
                {
                    Db.Execute(Database.SivppConnection, "DELETE FROM SIVPP_Fotos WHERE Id = @p0", salvar.Id);
                    File.Delete(salvar.ArquivoFoto);
                    return;
                }

                if (salvar.Imagem != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(salvar.ArquivoFoto));
                    File.WriteAllBytes(salvar.ArquivoFoto, salvar.Imagem);
                }

                Db.Save(Database.SivppConnection, "SIVPP_Fotos", salvar, Colunas);
                salvar.IsNew = false;
            });
        }

        public static string CalcularHash(byte[] imagem) => Convert.ToHexString(SHA256.HashData(imagem));

        /// <summary>Sets the image and its hash; refuses an empty image.</summary>
        public Mensagem TryAtribuirImagem(byte[] imagem, string imagemTipo)
        {
            if (imagem == null || imagem.Length == 0)
            {
                return new Mensagem("Imagem não informada.");
            }

            Imagem = imagem;
            Hash = CalcularHash(imagem);
            return new Mensagem();
        }

        /// <summary>Plain stand-in: stamps the photo in the real library; no image library is had here, so the image stays as it is.</summary>
        public Mensagem TryTarjarFoto() => new Mensagem();
    }

    public class FotoViewChildInfo
    {
        public Guid Id { get; set; }

        public bool Corrigida { get; set; }

        public int NumeroOs { get; set; }

        public string LocalizacaoCodigo { get; set; }

        public string ImagemNome { get; set; }
    }

    public class FotoViewListInfo : List<FotoViewChildInfo>
    {
        const string Consulta = "SELECT f.*, o.NumeroSequencialOs AS NumeroOs FROM SIVPP_Fotos f " +
                                "LEFT JOIN SIVPP_Inspecoes i ON i.Id = f.SIVPP_InspecaoId LEFT JOIN SIVPP_OrdemServico o ON o.Id = i.SIVPP_OrdemServicoId WHERE ";

        public static Mensagem TryGetByInspecaoId(Guid inspecaoId, out FotoViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, Consulta + "f.SIVPP_InspecaoId = @p0 ORDER BY f.NumeroFoto", inspecaoId);

        public static Mensagem TryGetByLocalizacaoId(Guid inspecaoId, string localizacaoCodigo, out FotoViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, Consulta + "f.SIVPP_InspecaoId = @p0 AND f.LocalizacaoCodigo = @p1", inspecaoId, localizacaoCodigo);

        public static Mensagem TryGetByHash(string hash, out FotoViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, Consulta + "f.Hash = @p0", hash);
    }

    public class FotoEmpresaViewChildInfo
    {
        public Guid Id { get; set; }

        public bool Corrigida { get; set; }
    }

    public class FotoEmpresaViewListInfo : List<FotoEmpresaViewChildInfo>
    {
        public static Mensagem TryGet(string filtro, out FotoEmpresaViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_Fotos WHERE " + filtro);
    }

    public class FotosLocalizacoesViewChildInfo
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }

        public bool RepeteFoto { get; set; }
    }

    public class FotosLocalizacoesViewListInfo : List<FotosLocalizacoesViewChildInfo>
    {
        /// <summary>The locations of the service for the Inmetro type.</summary>
        public static Mensagem TryGetByServicoId(Guid servicoId, TipoServicoInmetroEnum tipoServicoInmetro, ref FotosLocalizacoesViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT l.* FROM SIVPP_FotosLocalizacoes l JOIN SIVPP_ServicosLocalizacoes s ON s.Codigo = l.Codigo " +
                                                         "WHERE s.SIVPP_ServicosId = @p0 AND s.TipoServicoInmetro = @p1 ORDER BY l.rowid", servicoId, tipoServicoInmetro);

        public static Mensagem TryGet(string filtro, out FotosLocalizacoesViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_FotosLocalizacoes WHERE " + filtro);

        public static Mensagem TryGetByCodigo(string codigo, ref FotosLocalizacoesViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_FotosLocalizacoes WHERE Codigo = @p0", codigo);
    }
}

namespace SIVPP.Library.Inspecoes
{
    public class InspecoesViewChildInfo
    {
        public bool DocumentoEmitidoWS { get; set; }

        public Guid SIVPP_ServicosId { get; set; }

        public string LaudoNumero { get; set; }

        public string LaudoDigitoVerificador { get; set; }
    }

    public class InspecoesViewListInfo : List<InspecoesViewChildInfo>
    {
        public static Mensagem TryGetById(Guid id, out InspecoesViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_Inspecoes WHERE Id = @p0", id);
    }

    /// <summary>One of the newest inspections of an OS number, plate, chassis or equipment number.</summary>
    public class InspecoesUltimasListInfo
    {
        public Guid Id { get; set; }

        public int NumeroSequencialOs { get; set; }

        public DateTime AberturaDataHora { get; set; }

        public string Placa { get; set; }

        public string Chassi { get; set; }

        public string NumeroEquipamento { get; set; }

        public string TipoServico { get; set; }

        /// <summary>The newest inspections whose OS number, plate, chassis or equipment number is the text (its mask aside); all when it is empty.</summary>
        public static Mensagem TryObterUltimaInspecosPorServico(string servicoNumeroPlaca, int quantidade, out List<InspecoesUltimasListInfo> lista)
        {
            var texto = Otimiza.StringExtensions.RemoveMask(servicoNumeroPlaca ?? string.Empty);
            return Db.Fill(out lista, Database.SivppConnection,
                "SELECT i.*, o.NumeroSequencialOs FROM SIVPP_Inspecoes i JOIN SIVPP_OrdemServico o ON o.Id = i.SIVPP_OrdemServicoId " +
                "WHERE @p0 = '' OR o.NumeroSequencialOs = @p0 OR i.Placa = @p0 OR i.Chassi = @p0 OR i.NumeroEquipamento = @p0 " +
                "ORDER BY i.AberturaDataHora DESC LIMIT @p1", texto, quantidade);
        }
    }
}

namespace SIVPP.Library.OrdemServico
{
    public class OrdemServicoViewChildInfo
    {
        public Guid Id { get; set; }

        public Guid Principal_EmpresasId { get; set; }

        public StatusOrdemServicoEnum Situacao { get; set; }
    }

    public class OrdemServicoViewListInfo : List<OrdemServicoViewChildInfo>
    {
        public static Mensagem TryGetPorNumeroSequencialOs(int numeroSequencialOs, out OrdemServicoViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_OrdemServico WHERE NumeroSequencialOs = @p0", numeroSequencialOs);
    }
}

namespace SIVPP.Library.ParametrosFotos
{
    public class ParametrosFotosPesquisa
    {
        public Guid Principal_EmpresaId { get; set; }

        public static ParametrosFotosPesquisa New() => new ParametrosFotosPesquisa();

        public string GetFilter() => OtimizaCsla.FilterParser.Format(" Principal_EmpresaId = '{0}' ", new object[] { Principal_EmpresaId });
    }

    public class ParametrosFotosViewChildInfo
    {
        public Guid Id { get; set; }

        public string PastaFotos { get; set; }

        public bool ValidarFotos { get; set; }
    }

    public class ParametrosFotosViewListInfo : List<ParametrosFotosViewChildInfo>
    {
        public static Mensagem TryGet(string filtro, out ParametrosFotosViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_ParametrosFotos WHERE " + filtro);

        public static Mensagem TryGetByEmpresaId(Guid empresaId, out ParametrosFotosViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_ParametrosFotos WHERE Principal_EmpresaId = @p0", empresaId);
    }

    /// <summary>A company's photo parameters; <see cref="Instance"/> names the photo folder in use.</summary>
    [Serializable]
    public class ParametrosFoto
    {
        public static ParametrosFoto Instance { get; set; }

        public string PastaFotos { get; set; }

        public static Mensagem TryGet(Guid id, out ParametrosFoto parametros) =>
            Db.First(out parametros, SIVPP_Mensagens.ResourcesFile.MensagemErro.ParametrosFotos_ParametrosFotosNaoEncontrado, Database.SivppConnection,
                "SELECT * FROM SIVPP_ParametrosFotos WHERE Id = @p0", id);
    }
}

namespace SIVPP.Library.Servico
{
    public class ServicoViewChildInfo
    {
        public Guid Id { get; set; }
    }

    public class ServicoViewListInfo : List<ServicoViewChildInfo>
    {
        public static Mensagem TryGetById(Guid id, out ServicoViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_Servicos WHERE Id = @p0", id);
    }
}

namespace SIVPP.Library.Equipamento
{
    public class EquipamentoViewChildInfo
    {
        public int QuantidadeCompartimentos { get; set; }
    }

    public class EquipamentoViewListInfo : List<EquipamentoViewChildInfo>
    {
        public static Mensagem TryGetByOrdemServicoId(Guid ordemServicoId, ref EquipamentoViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_Equipamento WHERE SIVPP_OrdemServicoId = @p0", ordemServicoId);
    }
}

namespace SIVPP.Library.Parametros
{
    public class ParametroViewChildInfo
    {
        public Guid Sivpp_AcessoId { get; set; }
    }

    public class ParametroViewListInfo : List<ParametroViewChildInfo>
    {
        public static Mensagem TryGetByEmpresaId(Guid empresaId, out ParametroViewListInfo lista) =>
            Db.Fill(out lista, Database.SivppConnection, "SELECT * FROM SIVPP_Parametros WHERE Principal_EmpresaId = @p0", empresaId);
    }
}
