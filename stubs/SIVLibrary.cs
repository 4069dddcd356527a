// Stand-in for SIV.Library (SIVWIN), which cannot be had here; reads through SIV.Library.Database.
using Csla;
using OtimizaCoreSF;
using SIV.Library.Parametros;

namespace SIV.Library
{
    public static class Database
    {
        public static string ITLConnection { get; set; }

        public static string HistoricoConnection { get; set; }
    }
}

namespace SIV.Library.Parametros
{
    [Serializable]
    public class ParametrosOperacionais
    {
        public static ParametrosOperacionais Instance { get; private set; }

        public Guid IdUnidadeOrganizacional { get; set; }

        /// <summary>The SIVWIN photo folder.</summary>
        public string PastaFotos { get; set; }

        public static Mensagem TryGet(out ParametrosOperacionais parametros)
        {
            var mensagem = Db.First(out parametros, "Parâmetros operacionais não cadastrados.", Database.ITLConnection, "SELECT * FROM ParametrosOperacionais");
            Instance = parametros;
            return mensagem;
        }
    }
}

namespace SIV.Library.Inspecoes
{
    public class InspecaoViewChildInfo
    {
        public int Id { get; set; }

        public int ServicoNumero { get; set; }

        public string DescricaoServicoPlacaVeiculo { get; set; }

        public DateTime AberturaDataHora { get; set; }

        public string Placa { get; set; }

        public string TipoServico { get; set; }

        public string TipoCsvNome { get; set; }

        public string TipoCsvNomeSerpro { get; set; }
    }

    public class InspecaoViewListInfo : List<InspecaoViewChildInfo>
    {
        public static Mensagem TryGet(string filtro, string ordem, int pagina, int tamanhoPagina, out InspecaoViewListInfo lista) =>
            Db.Fill(out lista, Database.ITLConnection, $"SELECT * FROM Inspecao WHERE {filtro} ORDER BY {ordem} LIMIT @p0 OFFSET @p1",
                tamanhoPagina, (pagina - 1) * tamanhoPagina);
    }
}

namespace SIV.Library.Fotos.Laudo
{
    [Serializable]
    public class FotoManual : BusinessBase<FotoManual>
    {
        public int Id { get; set; }

        public int InspecaoId { get; set; }

        public string Descricao { get; set; } = string.Empty;

        public int FotoTipoId { get; set; }

        public string Nome { get; set; } = string.Empty;

        /// <summary>The image file's full path.</summary>
        public string Arquivo { get; set; }

        public byte[] Imagem { get; set; }

        public static Mensagem TryNew(ref FotoManual fotoManual)
        {
            fotoManual = new FotoManual();
            return new Mensagem();
        }

        /// <summary>The row, with the image read from its file.</summary>
        public static Mensagem TryGet(int id, out FotoManual fotoManual)
        {
            var mensagem = Db.First(out fotoManual, "Foto não encontrada.", Database.ITLConnection, "SELECT * FROM FotoManual WHERE Id = @p0", id);
            var encontrada = fotoManual;
            return !mensagem.Sucesso ? mensagem : Db.Try(() =>
            {
                encontrada.IsNew = false;
                if (File.Exists(encontrada.Arquivo))
                {
                    encontrada.Imagem = File.ReadAllBytes(encontrada.Arquivo);
                }
            });
        }

        /// <summary>Inserts or updates the row, or deletes it when <c>Delete()</c> was called.</summary>
        public static Mensagem TrySave(ref FotoManual fotoManual)
        {
            var foto = fotoManual;
            return Db.Try(() =>
            {
                if (foto.IsDeleted)
                {
                    Db.Execute(Database.ITLConnection, "DELETE FROM FotoManual WHERE Id = @p0", foto.Id);
                    return;
                }

                if (foto.IsNew)
                {
                    foto.Id = Convert.ToInt32(Db.Execute(Database.ITLConnection, "SELECT IFNULL(MAX(Id), 0) + 1 FROM FotoManual"));
                }

                Db.Save(Database.ITLConnection, "FotoManual", foto, "Id", "InspecaoId", "Descricao", "FotoTipoId", "Nome", "Arquivo");
                foto.IsNew = false;
            });
        }

        /// <summary>Writes the image to a file in the SIVWIN photo folder, under the service number.</summary>
        public Mensagem TrySalvarImagemArquivo(string servicoNumero) => Db.Try(() =>
        {
            var pasta = Path.Combine(ParametrosOperacionais.Instance.PastaFotos, servicoNumero);
            Directory.CreateDirectory(pasta);
            if (string.IsNullOrEmpty(Nome))
            {
                Nome = Guid.NewGuid().ToString("N") + ".jpg";
            }

            Arquivo = Path.Combine(pasta, Nome);
            File.WriteAllBytes(Arquivo, Imagem);
        });

        public Mensagem TryDeletarImagemArquivo() => Db.Try(() => File.Delete(Arquivo));
    }

    public class FotoManualChild
    {
        public int Id { get; set; }

        public string Descricao { get; set; }

        public int FotoTipoId { get; set; }
    }

    public class FotosManualList : List<FotoManualChild>
    {
        public static Mensagem TryGetInspecaoId(int inspecaoId, out FotosManualList lista) =>
            Db.Fill(out lista, Database.ITLConnection, "SELECT * FROM FotoManual WHERE InspecaoId = @p0 ORDER BY Id", inspecaoId);
    }

    public class FotoManualViewChildInfo
    {
        public int Id { get; set; }
    }

    public class FotoManualViewListInfo : List<FotoManualViewChildInfo>
    {
        public static Mensagem TryGetFotoAcessibilidade(int inspecaoId, int fotoTipoId, out FotoManualViewListInfo lista) =>
            Db.Fill(out lista, Database.ITLConnection, "SELECT Id FROM FotoManual WHERE InspecaoId = @p0 AND FotoTipoId = @p1", inspecaoId, fotoTipoId);

        public static Mensagem TryGetFotoAcessibilidadeOutros(int inspecaoId, string descricao, out FotoManualViewListInfo lista) =>
            Db.Fill(out lista, Database.ITLConnection, "SELECT Id FROM FotoManual WHERE InspecaoId = @p0 AND Descricao = @p1", inspecaoId, descricao);
    }
}

namespace SIV.Library.Servicos
{
    public class ServicoViewChildInfo
    {
        public string TipoCaracteristicaAcessibilidade { get; set; }

        public string ProjetoSisLitIdentificacao { get; set; }
    }

    public class ServicoViewListInfo : List<ServicoViewChildInfo>
    {
        public static Mensagem TryGetServicosPorServicoNumero(int servicoNumero, out ServicoViewListInfo lista) =>
            Db.Fill(out lista, Database.ITLConnection, "SELECT * FROM Servico WHERE ServicoNumero = @p0", servicoNumero);

        /// <summary>The services that the filter lets through; empty when the query fails.</summary>
        public static ServicoViewListInfo GetServicoViewListInfo(string filtro)
        {
            Db.Fill(out ServicoViewListInfo lista, Database.ITLConnection, "SELECT * FROM Servico WHERE " + filtro);
            return lista;
        }
    }
}

namespace SIV.Library.Tabelas.TabelaAcessibilidadeFotosTipos
{
    public class TabelaFotosTiposChildInfo
    {
        public int Id { get; set; }

        public string Descricao { get; set; }
    }

    public class TabelaFotosTiposListInfo : List<TabelaFotosTiposChildInfo>
    {
        /// <summary>The accessibility photo types of the characteristic's letter.</summary>
        public static Mensagem TryGetCaracteristicaTipo(string caracteristicaTipo, ref TabelaFotosTiposListInfo lista) =>
            Db.Fill(out lista, Database.ITLConnection, "SELECT * FROM TabelaFotosTipos WHERE CaracteristicaTipo = @p0 ORDER BY Id", caracteristicaTipo);
    }
}

namespace SIV.Library.SisLit.ProjetosImagens
{
    public class ProjetoImagemViewChildInfo
    {
        public int Id { get; set; }

        public string Descricao { get; set; }
    }

    public class ProjetoImagemViewListInfo : List<ProjetoImagemViewChildInfo>
    {
        /// <summary>The project's images taken by hand.</summary>
        public static Mensagem TryGetFotosManuaisByProjeto(string projeto, ref ProjetoImagemViewListInfo lista) =>
            Db.Fill(out lista, Database.ITLConnection, "SELECT * FROM ProjetoImagem WHERE ProjetoIdentificacao = @p0 AND Manual = 1 ORDER BY Id", projeto);
    }
}

namespace SIV.Library.Eventos
{
    public enum OperacaoEventoEnum
    {
        SelecionarOs
    }

    public static class Evento
    {
        public static Mensagem RegistrarEvento(Mensagem mensagem, OperacaoEventoEnum operacao, string metodo, string aplicacao, string descricao,
            string usuario, string versaoAplicacao, string versaoBanco, string versaoBancoHistorico) =>
            Db.Evento(Database.HistoricoConnection, "SIVWIN", null, operacao, mensagem, metodo, aplicacao, descricao, usuario,
                versaoAplicacao, versaoBanco, versaoBancoHistorico);
    }
}
