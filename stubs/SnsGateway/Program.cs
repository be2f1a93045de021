// Starts the stand-in SMS gateway server (see GatewayServer.cs): SnsGateway.exe <port> <account> <password>
using System;
using System.Threading;

namespace SnsGateway
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: SnsGateway.exe <port> <account> <password>");
                return 2;
            }
            GatewayServer server = new GatewayServer(int.Parse(args[0]), args[1], args[2]);
            server.Start();
            Console.WriteLine("SNS gateway stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
