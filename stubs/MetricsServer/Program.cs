// Metrics server stand-in (not the real server): the game's own metrics servers are not rebuilt. This plain program
// stands in for the two the game pushes to, at the address of the COIN_DOZER_METRICS_URL setting (default
// http://127.0.0.1:8737/, this machine), and records every push it accepts, one line each, in the file named on its
// command line:
// - the GC metrics server (GCMetricsServerCall, POST collect.php?appid=..&nonce=..&key=..): the body is the JSON object
//   {"action":"push_metrics","data":PACKET,"packet_id":ID,...}; the PACKET (a JSON text: header and events_block) is
//   recorded as "push PACKET" and the answer is the server's success form {"data":{"packet_id":ID},"key":KEY}, KEY
//   being the crypt-shaped hash that GCServerCall checks (CryptoUtilities.gc_hash_crypt over the answer's data keys
//   and the MD5 of the answer without its key); an action other than push_metrics or no data gets the server's error
//   form {"err":{"code":16|49,"msg":...}};
// - the metrics heartbeat (MetricsHeartbeat, POST / with a JSON body holding hb_count): recorded as "heartbeat BODY",
//   answered "1".
// Anything else gets 404. It also stands in for the time (NTP) servers that NetworkStateManager asks: at the address of
// the COIN_DOZER_TIME_SERVER setting (default 127.0.0.1, this machine), UDP port 123 (binding it takes root), each
// 48-byte request is answered with this machine's clock as the server's transmit time. It stops when its standard
// input ends (or it is killed).
//
//   dotnet run --project stubs/MetricsServer -- RECORD_FILE
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace CoinDozerMetricsServer
{
	public static class Program
	{
		private const string METRICS_URL_SETTING = "COIN_DOZER_METRICS_URL";
		private const string DEFAULT_METRICS_URL = "http://127.0.0.1:8737/";
		private const string METRICS_PATH = "/collect.php";
		private const string TIME_SERVER_SETTING = "COIN_DOZER_TIME_SERVER";
		private const string DEFAULT_TIME_SERVER = "127.0.0.1";
		private const int NTP_PORT = 123;
		private const int NTP_MESSAGE_SIZE = 48;
		private const int NTP_TRANSMIT_OFFSET = 40;
		private const string CRYPT_CHARACTERS = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
		private const string SALT_CHARACTERS = "F0E1D2C3B4A59687";

		private static readonly object s_record_lock = new object();
		private static readonly Random s_random = new Random();

		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: MetricsServer RECORD_FILE");
				return 2;
			}
			string record_file = Path.GetFullPath(args[0]);
			string url = Environment.GetEnvironmentVariable(METRICS_URL_SETTING);
			if (string.IsNullOrEmpty(url))
			{
				url = DEFAULT_METRICS_URL;
			}
			if (!url.EndsWith("/"))
			{
				url += "/";
			}

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			Console.WriteLine("metrics server: listening on " + url + ", recording to " + record_file);
			start_time_server();

			Thread input_watch = new Thread(() =>
			{
				while (Console.In.ReadLine() != null)
				{
				}
				listener.Stop();
			});
			input_watch.IsBackground = true;
			input_watch.Start();

			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					break;
				}
				catch (ObjectDisposedException)
				{
					break;
				}
				try
				{
					answer(context, record_file);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("metrics server: " + e.Message);
				}
			}
			Console.WriteLine("metrics server: stopped");
			return 0;
		}

		// the time server: a thread a bound address, answering each request until the program ends
		private static void start_time_server()
		{
			string server = Environment.GetEnvironmentVariable(TIME_SERVER_SETTING);
			if (string.IsNullOrEmpty(server))
			{
				server = DEFAULT_TIME_SERVER;
			}
			foreach (IPAddress address in Dns.GetHostAddresses(server))
			{
				UdpClient socket;
				try
				{
					socket = new UdpClient(new IPEndPoint(address, NTP_PORT));
				}
				catch (SocketException e)
				{
					Console.WriteLine("metrics server: no time server at " + address + ":" + NTP_PORT + ": " + e.Message);
					continue;
				}
				Thread answers = new Thread(() =>
				{
					while (true)
					{
						IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);
						try
						{
							if (socket.Receive(ref client).Length >= NTP_MESSAGE_SIZE)
							{
								socket.Send(ntp_answer(DateTime.UtcNow), NTP_MESSAGE_SIZE, client);
							}
						}
						catch (SocketException)
						{
						}
					}
				});
				answers.IsBackground = true;
				answers.Start();
				Console.WriteLine("metrics server: time server at " + address + ":" + NTP_PORT);
			}
		}

		// an NTP server's answer (version 3, mode 4 server, stratum 1) with the time as its transmit timestamp: seconds
		// since 1900 and their fraction, big-endian
		private static byte[] ntp_answer(DateTime now)
		{
			byte[] answer = new byte[NTP_MESSAGE_SIZE];
			answer[0] = 0x1C;
			answer[1] = 1;
			TimeSpan since = now - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			ulong seconds = (ulong)since.TotalSeconds;
			ulong fraction = (ulong)(since.Ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
			for (int i = 0; i < 4; i++)
			{
				answer[NTP_TRANSMIT_OFFSET + i] = (byte)(seconds >> (24 - 8 * i));
				answer[NTP_TRANSMIT_OFFSET + 4 + i] = (byte)(fraction >> (24 - 8 * i));
			}
			return answer;
		}

		private static void answer(HttpListenerContext context, string record_file)
		{
			HttpListenerRequest request = context.Request;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}

			string path = request.Url.AbsolutePath;
			if (request.HttpMethod == "POST" && path == METRICS_PATH)
			{
				reply(context, 200, answer_push(body, record_file));
			}
			else if (request.HttpMethod == "POST" && path == "/" && request.Url.Query.Length == 0 && is_heartbeat(body))
			{
				record(record_file, "heartbeat " + body);
				reply(context, 200, "1");
			}
			else
			{
				reply(context, 404, "");
			}
		}

		private static string answer_push(string body, string record_file)
		{
			string action = null;
			string packet = null;
			string packet_id = null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(body))
				{
					JsonElement root = document.RootElement;
					JsonElement value;
					if (root.TryGetProperty("action", out value) && value.ValueKind == JsonValueKind.String)
					{
						action = value.GetString();
					}
					if (root.TryGetProperty("data", out value) && value.ValueKind == JsonValueKind.String)
					{
						packet = value.GetString();
					}
					if (root.TryGetProperty("packet_id", out value))
					{
						packet_id = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
					}
				}
			}
			catch (JsonException)
			{
				return error(13, "invalid json");
			}

			if (action != "push_metrics")
			{
				return error(16, "missing or invalid action");
			}
			if (string.IsNullOrEmpty(packet) || packet_id == null)
			{
				return error(49, "missing data");
			}

			record(record_file, "push " + packet);

			// the answer without its key; the key is checked against this text's MD5 and the data's keys
			string data = "{\"data\":{\"packet_id\":" + JsonSerializer.Serialize(packet_id) + "}";
			string md5 = md5_hex(data + "}");
			string salt = new string(new char[] { SALT_CHARACTERS[s_random.Next(SALT_CHARACTERS.Length)], SALT_CHARACTERS[s_random.Next(SALT_CHARACTERS.Length)] });
			string key = crypt(salt, new string[] { "packet_id", md5 });
			return data + ",\"key\":\"" + key + "\"}";
		}

		private static bool is_heartbeat(string body)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(body))
				{
					return document.RootElement.ValueKind == JsonValueKind.Object && document.RootElement.TryGetProperty("hb_count", out _);
				}
			}
			catch (JsonException)
			{
				return false;
			}
		}

		private static string error(int code, string message)
		{
			return "{\"err\":{\"code\":" + code + ",\"msg\":" + JsonSerializer.Serialize(message) + "}}";
		}

		// the hash GCServerCall checks (CryptoUtilities.gc_hash_crypt): the salt, then 11 characters of ./0-9A-Za-z from
		// the MD5 of the salt followed by the items in ordinal order
		private static string crypt(string salt, string[] items)
		{
			string[] sorted = (string[])items.Clone();
			Array.Sort(sorted, StringComparer.Ordinal);
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(salt + string.Concat(sorted)));
			StringBuilder result = new StringBuilder(salt);
			for (int i = 0; i < 11; ++i)
			{
				result.Append(CRYPT_CHARACTERS[hash[i] & 0x3F]);
			}
			return result.ToString();
		}

		private static string md5_hex(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		private static void record(string record_file, string line)
		{
			lock (s_record_lock)
			{
				File.AppendAllText(record_file, line.Replace("\r", " ").Replace("\n", " ") + "\n");
			}
			Console.WriteLine("metrics server: " + (line.Length > 100 ? line.Substring(0, 100) + "..." : line));
		}

		private static void reply(HttpListenerContext context, int status, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
