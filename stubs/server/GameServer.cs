// Stand-in for the game's server: an HttpListener on 127.0.0.1 answering the paths of Config with the
// envelope the game reads ({success, status, error} and the entities asked), after the request's plain
// effect on the signed-in player (found by the session cookie). Bodies are plain JSON both ways.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServerStub
{
	public class GameServer
	{
		const string LoginPath = "/user/login";
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener m_listener = new HttpListener();
		readonly Thread m_thread;

		public readonly PlayerStore store;
		public string Url { get; private set; }

		GameServer(int port, PlayerStore store)
		{
			this.store = store;
			Url = "http://127.0.0.1:" + port;
			m_listener.Prefixes.Add(Url + "/");
			m_listener.Start();
			m_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			m_thread.Start();
		}

		/// <summary>Starts on the port given, or on a free one (port 0). The seed is seed.json beside the
		/// program (server/seed.json), unless seedPath names another.</summary>
		public static GameServer Start(int port = 0, string seedPath = null)
		{
			PlayerStore store = PlayerStore.Load(seedPath ?? FindSeed());
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				try
				{
					return new GameServer(p, store);
				}
				catch (HttpListenerException) when (port == 0 && attempt < 5)
				{
					// The free port was taken meanwhile: try another.
				}
			}
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		static string FindSeed()
		{
			foreach (string dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(GameServer).Assembly.Location) })
			{
				string path = Path.Combine(dir ?? "", "server", "seed.json");
				if (File.Exists(path))
					return path;
			}
			throw new FileNotFoundException("server/seed.json not found beside the program");
		}

		public void Stop()
		{
			if (m_listener.IsListening)
			{
				m_listener.Stop();
				m_listener.Close();
			}
		}

		void Loop()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				Task.Run(() => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			int httpStatus = 200;
			JsonObject reply;
			string setCookie = null;
			try
			{
				string text;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					text = reader.ReadToEnd();
				lock (store)
					reply = Answer(context.Request.Url.AbsolutePath, text, Cookie(context.Request.Headers["Cookie"]), out setCookie);
			}
			catch (Exception e)
			{
				httpStatus = 500;
				reply = Envelope(false, 500, e.GetType().Name + ": " + e.Message);
				Console.WriteLine("GameServer: " + e);
			}
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(s_json));
				context.Response.StatusCode = httpStatus;
				context.Response.ContentType = "application/json; charset=utf-8";
				if (setCookie != null)
					context.Response.Headers.Add("Set-Cookie", "session=" + setCookie + "; Path=/");
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException)
			{
				// The client went away.
			}
		}

		static string Cookie(string header)
		{
			foreach (string part in (header ?? "").Split(';'))
			{
				string[] kv = part.Trim().Split('=', 2);
				if (kv.Length == 2 && kv[0] == "session")
					return kv[1];
			}
			return null;
		}

		static JsonObject Envelope(bool success, int status, string error = null)
		{
			JsonObject r = new JsonObject { ["success"] = success, ["status"] = status };
			if (error != null)
				r["error"] = new JsonObject { ["message"] = error };
			return r;
		}

		/// <summary>The reply to one request; a refused one restores the player as it was.</summary>
		public JsonObject Answer(string path, string text, string session, out string setCookie)
		{
			setCookie = null;
			path = path.Length > 1 ? path.TrimEnd('/') : path;
			JsonObject body;
			try
			{
				body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject;
			}
			catch (JsonException)
			{
				body = null;
			}
			if (body == null)
				return Envelope(false, 400, "the body is not a JSON object");

			if (path == LoginPath)
			{
				string userType = J.Str(body["userType"], "guest");
				string userId = J.Str(body["userId"], "");
				if (userId.Length == 0)
					return Envelope(false, 400, "userId is missing");
				string token;
				JsonObject player = store.Login(userType, userId, out token);
				PlayerStore.RefillStars(player);
				setCookie = token;
				JsonObject r = Envelope(true, 200);
				r["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				JsonObject entities = store.Entities(player, body["entities"]);
				entities["user"] = store.UserView(player, null);
				r["entities"] = entities;
				return r;
			}

			JsonObject me = store.BySession(session);
			if (me == null)
				return Envelope(false, 401, "not signed in");
			Handlers.Handler handler;
			if (!Handlers.routes.TryGetValue(path, out handler))
				return Envelope(false, 404, "unknown path " + path);

			PlayerStore.RefillStars(me);
			JsonObject before = (JsonObject)me.DeepClone();
			JsonObject fields = new JsonObject();
			JsonObject reply;
			try
			{
				handler(store, me, body, fields);
				reply = Envelope(true, 200);
				foreach (var kv in fields)
					reply[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
			}
			catch (RefuseException e)
			{
				store.Restore(before);
				me = before;
				reply = Envelope(false, 400, e.Message);
			}
			catch
			{
				store.Restore(before);
				throw;
			}
			PlayerStore.RefillStars(me);
			reply["entities"] = store.Entities(me, body["entities"]);
			return reply;
		}
	}
}
