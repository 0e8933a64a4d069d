/*
 * Console host of the instrument stand-in: "Instrument [port]" listens on 127.0.0.1 at the port
 * (0 or none = any free port), prints it and serves until the process is killed.
 */
using System;
using System.Threading;

namespace VelreFen.QuickStep.Stubs.Instrument
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (InstrumentServer server = new InstrumentServer(port))
            {
                Console.WriteLine($"Instrument listening on 127.0.0.1:{server.Port}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
