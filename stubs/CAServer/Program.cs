// Stand-in for the CA server: the console program around CAServer.
using System;
using System.Configuration;

namespace Lorvolin.CA.CAServerStandIn
{
    /// <summary>
    /// Hosts the stand-in on the address of the "CAServerAddress" setting (or the first argument)
    /// and feeds each line of standard input to it as an operator command until "quit" or the end
    /// of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["CAServerAddress"];
            if (string.IsNullOrEmpty(address))
            {
                Console.Error.WriteLine("No address: set CAServerAddress in CAServer.exe.config or pass it as the first argument.");
                return 1;
            }
            CAServer server = new CAServer(address, Console.Out);
            server.Start();
            Console.WriteLine("CA server stand-in ready on " + address + " (help lists the commands, quit stops it)");
            string line;
            while (null != (line = Console.ReadLine()) && line.Trim() != "quit")
            {
                server.Execute(line);
            }
            server.Stop();
            return 0;
        }
    }
}
