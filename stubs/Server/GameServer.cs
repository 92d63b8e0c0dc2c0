// Stands in for the game's server: an HTTP server on 127.0.0.1 that answers the requests the game
// client sends, keeping users, inventories, commands and the rest in memory from those requests.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		/// <summary>One request as the handlers see it: route values, query and JSON body.</summary>
		private class Call
		{
			public string Method;
			public string Path;
			public Dictionary<string, string> Route = new Dictionary<string, string>();
			public NameValueCollection Query;
			public JObject Body = new JObject();
			public NameValueCollection Headers;

			/// <summary>A parameter from the JSON body, else from the query string.</summary>
			public string Param(string name)
			{
				JToken value = Body[name];
				if (value != null && value.Type != JTokenType.Null)
				{
					return value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
				}
				return Query[name];
			}

			/// <summary>The legacy header the client adds to every request: bp_header {install_token, user_id}.</summary>
			public string BPHeader(string name)
			{
				JObject header = Body["bp_header"] as JObject;
				return header != null ? (string)header[name] : Query["bp_header[" + name + "]"];
			}
		}

		private class Reply
		{
			public int Status = 200;
			public JToken Body;
			public Dictionary<string, string> Headers = new Dictionary<string, string>();

			public Reply(JToken body)
			{
				Body = body;
			}

			public static Reply Error(int status, string message)
			{
				return new Reply(new JObject { ["error"] = message }) { Status = status };
			}
		}

		private delegate Reply Handler(Call call);

		private class Route
		{
			public string Method;
			public string[] Pattern;
			public Handler Handle;
		}

		private readonly HttpListener m_listener = new HttpListener();
		private readonly List<Route> m_routes = new List<Route>();
		private readonly object m_lock = new object();

		public int Port { get; private set; }

		/// <summary>
		/// When set, every reply carries it as the VELRILIX-UPDATE-AVAILABLE header
		/// ("version;forced|suggested|maintenance;store url;feature;..."): a new client build is out.
		/// </summary>
		public string UpdateAvailable { get; set; }

		/// <summary>The folder holding the reference data the game ships (ReferenceData.json).</summary>
		public string ResourcesPath { get; set; }

		public GameServer(int port)
		{
			Port = port;
			ResourcesPath = FindResources();
			UpdateAvailable = Environment.GetEnvironmentVariable("BINGO_SERVER_UPDATE_AVAILABLE");
			AddUserRoutes();
			AddReferenceDataRoutes();
			AddInventoryRoutes();
			AddCommandRoutes();
			AddPurchaseRoutes();
			AddJingotRoutes();
			AddUserAnalyticsRoutes();
			AddClubRoutes();
			AddScoreboardRoutes();
			AddGiftingRoutes();
			AddFeedbackRoutes();
			AddAnnouncementRoutes();
			AddAssetRoutes();
		}

		public void Start()
		{
			m_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			m_listener.Start();
			Task.Run(Listen);
			Console.WriteLine("GameServer: listening on http://127.0.0.1:" + Port + "/ (reference data from " + ResourcesPath + ")");
		}

		public void Stop()
		{
			m_listener.Stop();
			m_listener.Close();
		}

		private void On(string method, string pattern, Handler handle)
		{
			m_routes.Add(new Route { Method = method, Pattern = pattern.Split('/'), Handle = handle });
		}

		private async Task Listen()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			Reply reply;
			try
			{
				Call call = ReadCall(context.Request);
				lock (m_lock)
				{
					reply = Dispatch(call);
				}
				Console.WriteLine("GameServer: " + call.Method + " /" + call.Path + " -> " + reply.Status);
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: " + context.Request.HttpMethod + " " + context.Request.Url + " failed: " + e);
				reply = Reply.Error(500, e.Message);
			}

			HttpListenerResponse response = context.Response;
			response.StatusCode = reply.Status;
			response.ContentType = "application/json";
			foreach (KeyValuePair<string, string> header in reply.Headers)
			{
				response.Headers[header.Key] = header.Value;
			}
			if (!string.IsNullOrEmpty(UpdateAvailable))
			{
				response.Headers["VELRILIX-UPDATE-AVAILABLE"] = UpdateAvailable;
			}
			response.Headers["VELRILIX-SERVER-VERSION"] = ContentVersion();
			byte[] bytes = Encoding.UTF8.GetBytes(reply.Body == null ? "null" : reply.Body.ToString(Formatting.None));
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		private static Call ReadCall(HttpListenerRequest request)
		{
			Call call = new Call
			{
				Method = request.HttpMethod,
				Path = NormalisePath(request.Url.AbsolutePath),
				Query = request.QueryString,
				Headers = request.Headers,
			};
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				string text = reader.ReadToEnd();
				if (!string.IsNullOrWhiteSpace(text))
				{
					call.Body = JToken.Parse(text) as JObject ?? new JObject();
				}
			}
			return call;
		}

		/// <summary>"/clubs//clubs/" and "clubs/clubs" are the same path.</summary>
		private static string NormalisePath(string path)
		{
			return string.Join("/", Array.FindAll(path.Split('/'), s => s.Length > 0));
		}

		private Reply Dispatch(Call call)
		{
			string[] segments = call.Path.Split('/');
			foreach (Route route in m_routes)
			{
				if (route.Method != call.Method || route.Pattern.Length != segments.Length)
				{
					continue;
				}
				Dictionary<string, string> values = new Dictionary<string, string>();
				bool match = true;
				for (int i = 0; i < segments.Length && match; i++)
				{
					string part = route.Pattern[i];
					if (part.StartsWith("{"))
					{
						values[part.Trim('{', '}')] = Uri.UnescapeDataString(segments[i]);
					}
					else
					{
						match = part == segments[i];
					}
				}
				if (match)
				{
					call.Route = values;
					return route.Handle(call);
				}
			}
			return Reply.Error(404, "no such request: " + call.Method + " /" + call.Path);
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
