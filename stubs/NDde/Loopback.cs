// Stand-in for NDde's DDE transport (Windows DDEML), which Mono on Linux does not have: the
// conversation between a client and a server goes over a TCP connection on 127.0.0.1.
//
// A registered server writes the port it listens on to SERVICE.port (service names, as in DDE,
// are not case-sensitive) in the folder named by NDDE_LOOPBACK_DIR, by default ndde-loopback in
// the temporary folder; a client looks the service up there. One line of text a message:
//   client: CONNECT <topic>                         server: OK | NO
//   client: ADVISE <format> <hot 1|0> <item>        server: OK | NO
//   server: DATA <format> <base64 data, or - on a warm link> <item>   (whenever the item changes)
// Either side ends the conversation by closing the connection.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace NDde
{
    internal static class Loopback
    {
        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("NDDE_LOOPBACK_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "ndde-loopback") : folder;
            }
        }

        public static string PortFile(string service)
        {
            return Path.Combine(Folder, service.ToLowerInvariant() + ".port");
        }

        /// <summary>
        /// The port the service listens on, or 0 when no server has registered it.
        /// </summary>
        public static int Lookup(string service)
        {
            try
            {
                return int.Parse(File.ReadAllText(PortFile(service)).Trim());
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
            {
                return 0;
            }
        }

        public static TcpClient Open(int port)
        {
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, port);
            client.NoDelay = true;
            return client;
        }

        public static StreamReader Reader(TcpClient client)
        {
            return new StreamReader(client.GetStream(), new UTF8Encoding(false));
        }

        public static StreamWriter Writer(TcpClient client)
        {
            return new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }
    }
}
