// Plays the web page's part: starts the application, then lists the inspections of the plate or
// service number given on the command line (the newest when none is given).
using System;
using SIVApp.Controller;

var controller = new ConsultarController();
if (!controller.Initialized || !controller.Mensagem.Sucesso)
{
    Console.WriteLine(controller.Mensagem.Descricao);
    return 1;
}

var mensagem = controller.ConsultarInspecoes(args.Length > 0 ? args[0] : string.Empty);
if (!mensagem.Sucesso)
{
    Console.WriteLine(mensagem.Descricao);
    return 1;
}

foreach (var item in controller.ListaInspecoes)
{
    Console.WriteLine($"{item.Sistema}\t{item.ServicoNumero}\t{item.PlacaChassiEquipamento}\t{item.TipoServico}\t{item.AberturaDataHora:yyyy-MM-dd HH:mm}");
}

return 0;
