// Stand-in for the app's web service: the command line that starts it.
using Dalvaren.Stubs.Server;

var url = "http://127.0.0.1:5080";
var at = Array.IndexOf(args, "--urls");
if (at >= 0 && at + 1 < args.Length)
    url = args[at + 1];

var service = DalvarenService.Start(url);
Console.WriteLine("Dalvaren stand-in service listening on " + service.BaseUrl);
service.App.WaitForShutdown();
