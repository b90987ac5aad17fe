using System;
using System.Net.Sockets;
using System.Text;
using Assets.Scripts.Controllers.Engine;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.Twitch
{
	/// <summary>
	/// The game's Twitch chat client, on the scene object TwitchController. It speaks the chat's
	/// line protocol over TCP: logs in with the options' oauth token and nickname, joins the
	/// nickname's channel, answers PING, sends the game's lines and hands every chat message of
	/// the channel to TwitchInteractionController as a vote command. Reads are polled each frame
	/// and never wait.
	/// The chat host and port are settings: the environment variables TWITCH_HOST and
	/// TWITCH_PORT, else the PlayerPrefs keys "twitch_host" and "twitch_port", else 127.0.0.1 and
	/// 6667 (the local chat server).
	/// </summary>
	public class TwitchIRC : MonoBehaviour
	{
		public const string HostVariable = "TWITCH_HOST";
		public const string PortVariable = "TWITCH_PORT";
		public const string HostKey = "twitch_host";
		public const string PortKey = "twitch_port";
		public const string DefaultHost = "127.0.0.1";
		public const int DefaultPort = 6667;

		private const int ConnectTimeout = 1000;

		public static TcpClient sock;

		private static NetworkStream _stream;
		private static string _channel = string.Empty;
		private static readonly byte[] _buffer = new byte[4096];
		private static readonly Decoder _decoder = Encoding.UTF8.GetDecoder();
		private static readonly StringBuilder _received = new StringBuilder();
		private static bool _failureReported;

		/// <summary>
		/// Connects, logs in and joins; drops a connection made before. Called again every 300
		/// frames while disconnected. Does nothing while Twitch is off in the options.
		/// </summary>
		public void Init()
		{
			Disconnect();
			if (!GameOptionsController.Instance.IsTwitchEnable())
			{
				return;
			}
			string nick = GameOptionsController.Instance.TwitchNickName;
			if (string.IsNullOrEmpty(nick) || nick.Trim().Length == 0)
			{
				ReportFailure("no nickname in the options");
				return;
			}
			nick = nick.Trim().ToLowerInvariant();

			string host = GetHost();
			int port = GetPort();
			TcpClient client = new TcpClient();
			try
			{
				IAsyncResult connecting = client.BeginConnect(host, port, null, null);
				if (!connecting.AsyncWaitHandle.WaitOne(ConnectTimeout))
				{
					client.Close();
					ReportFailure("no answer from " + host + ":" + port);
					return;
				}
				client.EndConnect(connecting);
			}
			catch (Exception e)
			{
				client.Close();
				ReportFailure("cannot connect to " + host + ":" + port + ": " + e.Message);
				return;
			}

			sock = client;
			_stream = client.GetStream();
			_channel = "#" + nick;
			_failureReported = false;

			string oauth = (GameOptionsController.Instance.TwitchOauth ?? string.Empty).Trim();
			if (!oauth.StartsWith("oauth:"))
			{
				oauth = "oauth:" + oauth;
			}
			SendLine("PASS " + oauth);
			SendLine("NICK " + nick);
			SendLine("JOIN " + _channel);
			Debug.Log("TwitchIRC: connected to " + host + ":" + port + ", joined " + _channel);
		}

		/// <summary>
		/// Says text in the channel.
		/// </summary>
		public new void SendMessage(string text)
		{
			if (sock == null || !sock.Connected)
			{
				return;
			}
			SendLine("PRIVMSG " + _channel + " :" + text);
		}

		private void Update()
		{
			if (sock == null)
			{
				return;
			}
			bool closed = false;
			try
			{
				Socket socket = sock.Client;
				while (socket.Available > 0)
				{
					int count = _stream.Read(_buffer, 0, Math.Min(_buffer.Length, socket.Available));
					if (count <= 0)
					{
						closed = true;
						break;
					}
					char[] chars = new char[_decoder.GetCharCount(_buffer, 0, count)];
					_decoder.GetChars(_buffer, 0, count, chars, 0);
					_received.Append(chars);
				}
				if (!closed && socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
				{
					closed = true;
				}
			}
			catch (Exception)
			{
				closed = true;
			}

			string text = _received.ToString();
			int end;
			while ((end = text.IndexOf('\n')) >= 0)
			{
				string line = text.Substring(0, end).TrimEnd('\r');
				text = text.Substring(end + 1);
				HandleLine(line);
			}
			_received.Length = 0;
			_received.Append(text);

			if (closed)
			{
				Debug.Log("TwitchIRC: disconnected");
				Disconnect();
			}
		}

		private void OnDestroy()
		{
			Disconnect();
		}

		/// <summary>
		/// One line of the chat: [@tags] [:prefix] COMMAND params [:trailing].
		/// </summary>
		private static void HandleLine(string line)
		{
			string rest = line;
			if (rest.StartsWith("@"))
			{
				int space = rest.IndexOf(' ');
				rest = space < 0 ? string.Empty : rest.Substring(space + 1);
			}
			if (rest.StartsWith(":"))
			{
				int space = rest.IndexOf(' ');
				rest = space < 0 ? string.Empty : rest.Substring(space + 1);
			}
			string trailing = null;
			int colon = rest.IndexOf(" :");
			if (colon >= 0)
			{
				trailing = rest.Substring(colon + 2);
				rest = rest.Substring(0, colon);
			}
			string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return;
			}
			string command = parts[0].ToUpperInvariant();
			if (command == "PING")
			{
				SendLine("PONG :" + (trailing ?? (parts.Length > 1 ? parts[1] : string.Empty)));
			}
			else if (command == "PRIVMSG" && trailing != null && parts.Length > 1 &&
			         string.Equals(parts[1], _channel, StringComparison.OrdinalIgnoreCase))
			{
				TwitchInteractionController.Instance.AddCommand(trailing.Trim());
			}
		}

		private static void SendLine(string line)
		{
			if (_stream == null)
			{
				return;
			}
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
				_stream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				Debug.Log("TwitchIRC: cannot send: " + e.Message);
				Disconnect();
			}
		}

		private static void Disconnect()
		{
			if (sock != null)
			{
				sock.Close();
			}
			sock = null;
			_stream = null;
			_received.Length = 0;
			_decoder.Reset();
		}

		private static void ReportFailure(string reason)
		{
			if (_failureReported)
			{
				return;
			}
			_failureReported = true;
			Debug.Log("TwitchIRC: " + reason);
		}

		private static string GetHost()
		{
			string host = Environment.GetEnvironmentVariable(HostVariable);
			if (string.IsNullOrEmpty(host))
			{
				host = PlayerPrefs.GetString(HostKey, DefaultHost);
			}
			return string.IsNullOrEmpty(host) ? DefaultHost : host;
		}

		private static int GetPort()
		{
			int port;
			string value = Environment.GetEnvironmentVariable(PortVariable);
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out port) && port > 0 && port < 65536)
			{
				return port;
			}
			port = PlayerPrefs.GetInt(PortKey, DefaultPort);
			return port > 0 && port < 65536 ? port : DefaultPort;
		}
	}
}
