// Stand-in for the network time service the game asks (www.hko.gov.hk time5a.pr): a local HTTP
// server that answers any request, also proxy-style ones, with "0=" and the Unix time in milliseconds.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class TimeServer
{
    public static void Main(string[] args)
    {
        Serve(args.Length > 0 ? int.Parse(args[0]) : 8777);
    }

    public static void Serve(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Answer(client));
        }
    }

    static void Answer(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // Request line and headers up to the blank line; the target may be a path or an absolute URI.
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                }
                string body = "0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                string head = "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] bytes = Encoding.ASCII.GetBytes(head + body);
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (IOException)
            {
            }
        }
    }
}
