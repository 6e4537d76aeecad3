// Stand-in for the cloud accounting service's SOAP endpoint, which can't be had here.
// Starts BradavoServer from the command line and serves until the process is killed.
using System;
using System.Threading;

namespace BradavoService
{
    public static class Program
    {
        /// <summary>Arguments: data file path, and optionally the service URL.</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BradavoService.exe <data file> [url]");
                Environment.Exit(2);
            }
            string url = args.Length > 1 ? args[1] : "http://127.0.0.1:8731/qb/bradavo_qb_webservice_v2.php";
            new BradavoServer(url, args[0]).Start();
            Console.WriteLine("Serving " + args[0] + " at " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
