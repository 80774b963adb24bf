// The web server stand-in's console: see WebServer.cs.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>Usage: Server [--port N]; the default port 5080 is the app's default domain.</summary>
        public static int Main(string[] args)
        {
            int port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 5080;
            using var server = new WebServer(port);
            Console.WriteLine("listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
