// Stand-in for the Twitch chat server, not the chat: a small local server that speaks the chat's
// line protocol (PASS, NICK, JOIN, PART, PRIVMSG, PING, QUIT) on 127.0.0.1 only. Each PRIVMSG of a
// client goes to the other clients in its channel as
//   :nick!nick@nick.tmi.twitch.tv PRIVMSG #channel :text
// Start: dotnet run --project stubs/TwitchChat -- [port]   (else TWITCH_PORT, else 6667)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TwitchChat
{
    public static class ChatServer
    {
        public const int DefaultPort = 6667;
        private const string ServerName = "tmi.twitch.tv";

        private static readonly object _lock = new object();
        private static readonly List<Client> _clients = new List<Client>();

        private class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Nick = string.Empty;
            public readonly HashSet<string> Channels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            public string Prefix { get { return ":" + Nick + "!" + Nick + "@" + Nick + "." + ServerName; } }

            public void Send(string line)
            {
                lock (this)
                {
                    try
                    {
                        Writer.Write(line + "\r\n");
                        Writer.Flush();
                    }
                    catch (Exception)
                    {
                        // The reader of this client notices the closed connection and removes it.
                    }
                }
            }
        }

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            string value = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TWITCH_PORT");
            if (!string.IsNullOrEmpty(value) && (!int.TryParse(value, out port) || port <= 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: TwitchChat [port]   (a port 1-65535; default TWITCH_PORT, else " + DefaultPort + ")");
                return 2;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            Log("listening on 127.0.0.1:" + port);
            Accept(listener);
            return 0;
        }

        /// <summary>Serves the clients of a started listener until it is stopped.</summary>
        public static void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                var client = new Client { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
                lock (_lock) _clients.Add(client);
                var thread = new Thread(() => Serve(client)) { IsBackground = true };
                thread.Start();
            }
        }

        /// <summary>Closes every client's connection (a stopped server drops them).</summary>
        public static void CloseAll()
        {
            List<Client> all;
            lock (_lock) all = _clients.ToList();
            foreach (Client client in all) client.Tcp.Close();
        }

        private static void Serve(Client client)
        {
            try
            {
                using (var reader = new StreamReader(client.Tcp.GetStream(), new UTF8Encoding(false)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!Handle(client, line)) break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (_lock) _clients.Remove(client);
            client.Tcp.Close();
            if (client.Nick.Length > 0) Log(client.Nick + " left");
        }

        /// <summary>One line from a client; false ends the connection.</summary>
        private static bool Handle(Client client, string line)
        {
            if (line.Length == 0) return true;
            string rest = line;
            if (rest.StartsWith("@") || rest.StartsWith(":"))
            {
                int space = rest.IndexOf(' ');
                rest = space < 0 ? string.Empty : rest.Substring(space + 1);
            }
            string trailing = null;
            int colon = rest.IndexOf(" :", StringComparison.Ordinal);
            if (colon >= 0)
            {
                trailing = rest.Substring(colon + 2);
                rest = rest.Substring(0, colon);
            }
            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string command = parts[0].ToUpperInvariant();
            string param = parts.Length > 1 ? parts[1] : trailing;

            switch (command)
            {
                case "PASS":
                    return true;
                case "NICK":
                    if (string.IsNullOrEmpty(param))
                    {
                        client.Send(":" + ServerName + " 431 * :No nickname given");
                        return true;
                    }
                    client.Nick = param.ToLowerInvariant();
                    client.Send(":" + ServerName + " 001 " + client.Nick + " :Welcome, GLHF!");
                    client.Send(":" + ServerName + " 376 " + client.Nick + " :>");
                    Log(client.Nick + " logged in");
                    return true;
                case "PING":
                    client.Send(":" + ServerName + " PONG " + ServerName + " :" + (param ?? ServerName));
                    return true;
                case "QUIT":
                    return false;
            }

            if (client.Nick.Length == 0)
            {
                client.Send(":" + ServerName + " 451 * :You have not registered");
                return true;
            }
            switch (command)
            {
                case "JOIN":
                    foreach (string channel in Channels(param))
                    {
                        lock (_lock) client.Channels.Add(channel);
                        client.Send(client.Prefix + " JOIN " + channel);
                        Log(client.Nick + " joined " + channel);
                    }
                    return true;
                case "PART":
                    foreach (string channel in Channels(param))
                    {
                        lock (_lock) client.Channels.Remove(channel);
                        client.Send(client.Prefix + " PART " + channel);
                    }
                    return true;
                case "PRIVMSG":
                    if (parts.Length < 2 || trailing == null) return true;
                    string target = parts[1].ToLowerInvariant();
                    List<Client> others;
                    lock (_lock)
                    {
                        if (!client.Channels.Contains(target)) return true;
                        others = _clients.Where(c => c != client && c.Channels.Contains(target)).ToList();
                    }
                    Log(target + " <" + client.Nick + "> " + trailing);
                    foreach (Client other in others)
                        other.Send(client.Prefix + " PRIVMSG " + target + " :" + trailing);
                    return true;
                default:
                    client.Send(":" + ServerName + " 421 " + client.Nick + " " + command + " :Unknown command");
                    return true;
            }
        }

        private static IEnumerable<string> Channels(string param)
        {
            if (string.IsNullOrEmpty(param)) return new string[0];
            return param.Split(',').Select(c => c.Trim().ToLowerInvariant()).Where(c => c.StartsWith("#") && c.Length > 1);
        }

        private static void Log(string text)
        {
            lock (_lock) Console.WriteLine(text);
        }
    }
}
