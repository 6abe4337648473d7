// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>dotnet run --project stubs/SqlServer -- &lt;port&gt;: serves on 127.0.0.1:&lt;port&gt; until Ctrl+C or SIGTERM.</summary>
    internal static class Program
    {
        public static int Main(string[] args)
        {
            int port = 1433;
            if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: SqlServerStandIn [port]");
                return 2;
            }
            using (var stop = new ManualResetEventSlim())
            using (var server = new TdsServer())
            {
                void Stop(PosixSignalContext context)
                {
                    context.Cancel = true;
                    stop.Set();
                }
                using (PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop))
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop))
                {
                    server.Start(port);
                    Console.WriteLine("SQL Server stand-in (not Microsoft SQL Server) listening on 127.0.0.1:" + server.Port);
                    stop.Wait();
                }
            }
            return 0;
        }
    }
}
