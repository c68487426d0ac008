// Stand-in for the mail server the app sends its logs to: receives mail (plain SMTP) on the
// loopback port RESTAURANT_SMTP_PORT names and keeps each message as a file in the folder
// RESTAURANT_MAIL names (default: mail/ in the working folder).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace RestaurantServer
{
    public class MailReceiver : BackgroundService
    {
        private readonly int _port;
        private readonly string _folder;
        private int _received;

        public MailReceiver(int port, string folder)
        {
            _port = port;
            _folder = folder;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var listener = new TcpListener(IPAddress.Loopback, _port);
            listener.Start();
            using var stop = stoppingToken.Register(listener.Stop);
            while (!stoppingToken.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                _ = Task.Run(() => Converse(client), stoppingToken);
            }
        }

        /// <summary>One SMTP session: each message after DATA, up to the lone dot, becomes a file.</summary>
        private async Task Converse(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                await writer.WriteLineAsync("220 replacement mail receiver");
                while (await reader.ReadLineAsync() is { } line)
                {
                    var verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "QUIT")
                    {
                        await writer.WriteLineAsync("221 bye");
                        return;
                    }
                    if (verb != "DATA")
                    {
                        await writer.WriteLineAsync(verb == "EHLO" || verb == "HELO" || verb == "MAIL" || verb == "RCPT" || verb == "RSET" || verb == "NOOP"
                            ? "250 ok" : "502 not implemented");
                        continue;
                    }
                    await writer.WriteLineAsync("354 end with a lone dot");
                    var message = new StringBuilder();
                    while (await reader.ReadLineAsync() is { } body && body != ".")
                        message.AppendLine(body.StartsWith("..") ? body[1..] : body);
                    Directory.CreateDirectory(_folder);
                    await File.WriteAllTextAsync(Path.Combine(_folder, $"message-{Interlocked.Increment(ref _received)}.eml"), message.ToString());
                    await writer.WriteLineAsync("250 kept");
                }
            }
        }
    }
}
