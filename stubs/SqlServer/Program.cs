// A stand-in for Microsoft SQL Server for Serf's development and tests.
// It listens on 127.0.0.1 and speaks as much of TDS 7.4 as Mono's System.Data.SqlClient uses;
// the work is done by SQLite (Microsoft.Data.Sqlite), one file per database name in the data
// folder.
//
//   SqlServerStub --port 14330 --data <folder> [--verbose]
//
// Connection string: Server=127.0.0.1,14330;Database=serf;User ID=sa;Password=x;
// (any user and password are accepted).

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SerfStubs.SqlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 14330;
            string data = null;
            bool verbose = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port":
                        if (++i >= args.Length || !int.TryParse(args[i], out port) || port <= 0 || port > 65535)
                        {
                            return Usage("--port needs a number from 1 to 65535");
                        }
                        break;
                    case "--data":
                        if (++i >= args.Length) return Usage("--data needs a folder");
                        data = args[i];
                        break;
                    case "--verbose":
                        verbose = true;
                        break;
                    case "-h":
                    case "--help":
                        Usage(null);
                        return 0;
                    default:
                        return Usage("unknown argument " + args[i]);
                }
            }
            if (data == null) return Usage("--data is required");
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(data);

            // Only the loopback address is bound, so other hosts cannot connect, unlike SQL
            // Server, which can listen on every interface.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start(256);
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("SqlServerStub: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("SqlServerStub listening on 127.0.0.1:" + port + ", data in " + data);
            Console.Out.Flush();

            while (true)
            {
                Socket client;
                try
                {
                    client = listener.AcceptSocket();
                }
                catch (SocketException e)
                {
                    SqlExecutor.Log("accept failed: " + e.Message);
                    continue;
                }
                TdsSession session = new TdsSession(client, data, verbose);
                Thread t = new Thread(session.Run) { IsBackground = true, Name = "tds-session" };
                t.Start();
            }
        }

        static int Usage(string problem)
        {
            if (problem != null) Console.Error.WriteLine("SqlServerStub: " + problem);
            Console.Error.WriteLine("usage: SqlServerStub --port 14330 --data <folder> [--verbose]");
            return problem == null ? 0 : 2;
        }
    }
}
