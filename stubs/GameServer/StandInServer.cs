// Stand-in for the game's server (Evrario): answers the game client's requests on 127.0.0.1.
// GET answers come from the documents in the data folder (<data>/<endpoint>[/<action>].json) or from
// what an earlier PUT/POST of the same path stored for the player; <data>/stores.json names the
// document type each stored path answers as. Sign-in only hands out a new player id. No game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// One request the stand-in received (for tests and the log).
	/// </summary>
	public sealed class ReceivedRequest
	{
		public string Method;
		public string Path;
		public string PlayerId;
		public string Body;
	}

	public sealed class StandInServer : IDisposable
	{
		private const string DATA_FOLDER_NAME = "GameServerData";

		private readonly HttpListener m_listener;
		private readonly string m_dataFolder;
		private readonly object m_lock = new object();
		private readonly Dictionary<string, JsonObject> m_stored = new Dictionary<string, JsonObject>();
		private readonly List<JsonObject> m_highScores = new List<JsonObject>();
		private readonly List<ReceivedRequest> m_received = new List<ReceivedRequest>();
		private readonly Dictionary<string, int> m_failNext = new Dictionary<string, int>();
		private JsonObject m_stores;
		private int m_playerCount;

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>
		/// The data folder shipped next to the program (stubs/GameServer/data).
		/// </summary>
		public static string DefaultDataFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, DATA_FOLDER_NAME); }
		}

		/// <summary>
		/// Starts listening on 127.0.0.1:port. Dispose stops it.
		/// </summary>
		public static StandInServer Start(int port, string dataFolder = null)
		{
			StandInServer server = new StandInServer(port, dataFolder ?? DefaultDataFolder);
			server.Run();
			return server;
		}

		public static int GetFreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private StandInServer(int port, string dataFolder)
		{
			Port = port;
			m_dataFolder = dataFolder;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");

			string storesPath = Path.Combine(m_dataFolder, "stores.json");
			m_stores = File.Exists(storesPath) ? JsonNode.Parse(File.ReadAllText(storesPath)) as JsonObject : null;
			m_stores = m_stores ?? new JsonObject();
		}

		#region test and log access

		public IReadOnlyList<ReceivedRequest> Received
		{
			get { lock (m_lock) { return m_received.ToList(); } }
		}

		/// <summary>
		/// The next request to the path (endpoint[/action]) is answered with this HTTP error.
		/// </summary>
		public void FailNext(string path, int code)
		{
			lock (m_lock) { m_failNext[path.Trim('/')] = code; }
		}

		public Action<ReceivedRequest> OnRequest;
		#endregion

		private void Run()
		{
			m_listener.Start();
			Task.Run(ListenLoop);
		}

		private async Task ListenLoop()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}

				_ = Task.Run(() => Handle(context));
			}
		}

		public void Dispose()
		{
			try
			{
				m_listener.Stop();
				m_listener.Close();
			}
			catch (Exception)
			{
			}
		}

		#region handling

		private void Handle(HttpListenerContext context)
		{
			int status = 200;
			byte[] answer;
			string contentType = "application/json";

			try
			{
				HttpListenerRequest httpRequest = context.Request;
				string method = (httpRequest.Headers["X-HTTP-Method-Override"] ?? httpRequest.HttpMethod).ToUpperInvariant();
				string path = Uri.UnescapeDataString(httpRequest.Url.AbsolutePath).Trim('/');
				string player = httpRequest.Headers["X-Player-Id"] ?? string.Empty;
				string body;
				using (StreamReader reader = new StreamReader(httpRequest.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}

				ReceivedRequest received = new ReceivedRequest() { Method = method, Path = path, PlayerId = player, Body = body };
				int failCode = 0;
				lock (m_lock)
				{
					m_received.Add(received);
					if (m_failNext.TryGetValue(path, out failCode))
					{
						m_failNext.Remove(path);
					}
				}
				OnRequest?.Invoke(received);

				if (failCode != 0)
				{
					status = failCode;
					answer = Encode(Error(failCode, "Failed on request"));
				}
				else if (path.StartsWith("files/") && method == "GET")
				{
					string filePath = Path.Combine(m_dataFolder, path);
					if (File.Exists(filePath))
					{
						answer = File.ReadAllBytes(filePath);
						contentType = "application/octet-stream";
					}
					else
					{
						status = 404;
						answer = Encode(Error(404, "No file " + path));
					}
				}
				else
				{
					JsonObject args = ReadArgs(body);
					JsonObject result;
					lock (m_lock)
					{
						result = Answer(method, path, player, args);
					}

					JsonObject error = result["error"] as JsonObject;
					if (error != null)
					{
						status = error["code"] != null ? (int)error["code"] : 500;
					}
					answer = Encode(result);
				}
			}
			catch (Exception e)
			{
				status = 500;
				answer = Encode(Error(500, e.Message));
			}

			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = contentType;
				context.Response.ContentLength64 = answer.Length;
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		private JsonObject Answer(string method, string path, string player, JsonObject args)
		{
			int slash = path.IndexOf('/');
			string endpoint = slash < 0 ? path : path.Substring(0, slash);
			string action = slash < 0 ? null : path.Substring(slash + 1);

			if (endpoint == "player" && action == "sign-in")
			{
				return SignIn(args);
			}
			if (endpoint == "high-score")
			{
				return method == "GET" ? GetHighScores(args) : PostHighScore(player, args);
			}
			if (endpoint == "purchases")
			{
				return VerifyPurchase(player, action, args);
			}

			if (method == "GET")
			{
				JsonObject stored;
				if (m_stored.TryGetValue(player + "|" + path, out stored))
				{
					return Hits(stored.DeepClone());
				}

				JsonObject document = ReadDocument(path);
				if (document != null)
				{
					return document;
				}

				return m_stores.ContainsKey(endpoint) ? Hits() : Error(404, "Nothing at " + path);
			}

			// PUT / POST keep what they send, as the document a later GET of the same path answers.
			// An appending store adds the items of the arrays sent to those kept; a keyed one replaces
			// the kept items with the same key and keeps the others.
			JsonObject hit = MakeStoredHit(endpoint, action, player, args);
			JsonObject store = m_stores[endpoint] as JsonObject;
			string keyBy = store?["keyBy"]?.ToString();
			JsonObject list;
			if (((store?["append"] != null && (bool)store["append"]) || keyBy != null) && m_stored.TryGetValue(player + "|" + path, out list))
			{
				foreach (KeyValuePair<string, JsonNode> pair in hit)
				{
					JsonArray items = list[pair.Key] as JsonArray;
					JsonArray added = pair.Value as JsonArray;
					if (items != null && added != null)
					{
						foreach (JsonNode item in added)
						{
							if (keyBy != null)
							{
								items.Where(n => n?[keyBy]?.ToString() == item?[keyBy]?.ToString()).ToList().ForEach(n => items.Remove(n));
							}
							items.Add(item?.DeepClone());
						}
					}
				}
			}
			else
			{
				m_stored[player + "|" + path] = hit;
			}

			return Hits(hit.DeepClone());
		}

		private JsonObject MakeStoredHit(string endpoint, string action, string player, JsonObject args)
		{
			JsonObject hit = (JsonObject)args.DeepClone();
			JsonObject store = m_stores[endpoint] as JsonObject;

			if (store != null)
			{
				JsonObject rename = store["rename"] as JsonObject;
				if (rename != null)
				{
					foreach (KeyValuePair<string, JsonNode> pair in rename)
					{
						if (hit.ContainsKey(pair.Key))
						{
							JsonNode value = hit[pair.Key];
							hit.Remove(pair.Key);
							hit[(string)pair.Value] = value;
						}
					}
				}

				if (store["type"] != null)
				{
					hit["_type"] = (string)store["type"];
				}
				if (store["actionKey"] != null && action != null)
				{
					hit[(string)store["actionKey"]] = action;
				}
			}

			hit["object_id"] = action ?? endpoint;
			hit["player_id"] = player;
			hit["updated"] = Now();
			return hit;
		}

		private JsonObject SignIn(JsonObject args)
		{
			// Sign-in is not rebuilt: every call is a new guest player.
			m_playerCount++;
			string playerId = "player-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "-" + m_playerCount;

			JsonObject player = new JsonObject()
			{
				["_type"] = "Player",
				["object_id"] = playerId,
				["player_type"] = args["player_type"]?.DeepClone(),
				["status"] = "active",
				["record_analytics"] = true,
				["updated"] = Now()
			};
			return Hits(player);
		}

		private JsonObject PostHighScore(string player, JsonObject args)
		{
			JsonArray hits = new JsonArray();
			int score = args["score"] != null ? (int)args["score"] : 0;

			foreach (string code in Strings(args["code"]))
			{
				JsonObject entry = m_highScores.FirstOrDefault(e => (string)e["player_id"] == player && (string)e["code"] == code);
				if (entry == null)
				{
					entry = new JsonObject()
					{
						["_type"] = "HighScoreObject",
						["object_id"] = player + "_" + code,
						["player_id"] = player,
						["code"] = code,
						["score"] = score
					};
					m_highScores.Add(entry);
				}
				else if ((int)entry["score"] < score)
				{
					// A high score table keeps each player's best.
					entry["score"] = score;
				}
				entry["updated"] = Now();
				hits.Add(entry.DeepClone());
			}

			return new JsonObject() { ["hits"] = hits };
		}

		private JsonObject GetHighScores(JsonObject args)
		{
			List<string> codes = Strings(args["code"]).ToList();
			JsonArray hits = new JsonArray();

			foreach (JsonObject entry in m_highScores.Where(e => codes.Count == 0 || codes.Contains((string)e["code"])).OrderByDescending(e => (int)e["score"]))
			{
				hits.Add(entry.DeepClone());
			}

			return new JsonObject() { ["hits"] = hits };
		}

		private JsonObject VerifyPurchase(string player, string action, JsonObject args)
		{
			string productCode = args["product_code"] != null ? args["product_code"].ToString() : null;
			string receipt = args["receipt"] != null ? args["receipt"].ToString() : null;
			bool verified = !string.IsNullOrEmpty(productCode) && ReceiptNamesProduct(receipt, productCode);
			string recordKey = player + "|purchases/subscriptions";

			if (action == "app-store-subscription")
			{
				JsonObject record;
				m_stored.TryGetValue(recordKey, out record);

				if (verified)
				{
					if (record == null)
					{
						record = new JsonObject()
						{
							["_type"] = "SubscriptionRecord",
							["object_id"] = player + "_subscriptions",
							["subscriptions"] = new JsonArray()
						};
						m_stored[recordKey] = record;
					}

					JsonArray subscriptions = (JsonArray)record["subscriptions"];
					if (!subscriptions.Any(n => n != null && (string)n["product_code"] == productCode))
					{
						subscriptions.Add(new JsonObject() { ["product_code"] = productCode });
					}
					record["updated"] = Now();
				}

				// Without a receipt the player's kept subscriptions are answered, if there are any.
				return record != null && (verified || string.IsNullOrEmpty(receipt)) ? Hits(record.DeepClone()) : Error(400, "receipt not valid");
			}

			if (!verified)
			{
				return Error(400, "receipt not valid");
			}

			string purchaseId = "purchase-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			JsonObject purchase = new JsonObject()
			{
				["_type"] = "Purchase",
				["object_id"] = purchaseId,
				["product_code"] = productCode,
				["player_id"] = player,
				["updated"] = Now()
			};
			m_stored[player + "|purchases/" + purchaseId] = (JsonObject)purchase.DeepClone();
			GrantSideEffects(player, productCode);
			return Hits(purchase);
		}

		/// <summary>
		/// Adds what the product grants (its side effects in the products document) to the player's kept
		/// bank for a currency, or inventory otherwise, so later GETs of them answer it.
		/// </summary>
		private void GrantSideEffects(string player, string productCode)
		{
			JsonNode product = ((JsonArray)ReadDocument("products")["hits"]).FirstOrDefault(p => (string)p?["code"] == productCode);
			List<string> currencies = ((JsonArray)ReadDocument("currencies")["hits"]).Select(c => (string)c?["code"]).ToList();
			foreach (JsonNode effect in product?["side_effects"] as JsonArray ?? new JsonArray())
			{
				string code = (string)effect["related_code"];
				string endpoint = currencies.Contains(code) ? "bank" : "inventory";
				JsonObject kept;
				if (!m_stored.TryGetValue(player + "|" + endpoint, out kept))
				{
					kept = (JsonObject)ReadDocument(endpoint)["hits"][0].DeepClone();
					m_stored[player + "|" + endpoint] = kept;
				}
				JsonObject balances = (JsonObject)kept["balances"];
				balances[code] = (balances[code] != null ? (int)balances[code] : 0) + (int)effect["quantity"];
			}
		}

		/// <summary>
		/// The billing stand-in's receipts are JSON naming the product as "Payload".
		/// </summary>
		private static bool ReceiptNamesProduct(string receipt, string productCode)
		{
			if (string.IsNullOrEmpty(receipt))
			{
				return false;
			}

			try
			{
				JsonObject table = JsonNode.Parse(receipt) as JsonObject;
				return table != null && table["Payload"] != null && table["Payload"].ToString() == productCode;
			}
			catch (JsonException)
			{
				return false;
			}
		}
		#endregion

		#region helpers

		private JsonObject ReadDocument(string path)
		{
			string filePath = Path.Combine(m_dataFolder, path + ".json");
			if (!File.Exists(filePath))
			{
				return null;
			}

			// Documents name the stand-in's own files as "{SERVER}files/...": the port is known only now.
			return JsonNode.Parse(File.ReadAllText(filePath).Replace("{SERVER}", BaseUrl)) as JsonObject;
		}

		private static JsonObject ReadArgs(string body)
		{
			if (string.IsNullOrWhiteSpace(body))
			{
				return new JsonObject();
			}

			JsonObject envelope = JsonNode.Parse(body) as JsonObject;
			JsonObject args = envelope?["requestData"]?["args"] as JsonObject;
			return args != null ? (JsonObject)args.DeepClone() : new JsonObject();
		}

		private static IEnumerable<string> Strings(JsonNode node)
		{
			JsonArray array = node as JsonArray;
			if (array != null)
			{
				return array.Where(n => n != null).Select(n => n.ToString());
			}
			return node != null ? new[] { node.ToString() } : new string[0];
		}

		private static JsonObject Hits(params JsonNode[] hits)
		{
			return new JsonObject() { ["hits"] = new JsonArray(hits) };
		}

		private static JsonObject Error(int code, string message)
		{
			return new JsonObject() { ["error"] = new JsonObject() { ["code"] = code, ["message"] = message } };
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		private static byte[] Encode(JsonNode node)
		{
			return Encoding.UTF8.GetBytes(node.ToJsonString());
		}
		#endregion
	}
}
