// Stand-in for the game's server (the real one is not part of this project).
// A plain console program: `dotnet run --project stubs/GameServer -- --port PORT` serves
// http://127.0.0.1:PORT/api/<path>. Requests are form posts (application/x-www-form-urlencoded, as the client's
// WebClientEx.UploadValuesAsync and WWWForm send them) with an optional ?hs=<session>; every answer is HTTP 200
// with the JSON envelope the client's ServerHandler.ServerParseData reads ({"vars":...}, "time").
// Under http://127.0.0.1:PORT/res/ it serves the files a client downloads (Handlers.Resources.cs).
// Every request's path and fields are logged to standard output. The answers live in Handlers.cs, one handler
// per path; the accounts and characters are kept in memory (GameState.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// One request as the handlers see it: the command path, the form fields and the session's account.
	/// </summary>
	internal class Request
	{
		internal string Path;
		internal Dictionary<string, string> Fields;
		internal string Hs;
		internal Account Account;
		// This server's own address, e.g. http://127.0.0.1:8080/
		internal string BaseUrl;

		/// <summary>
		/// The field's value, or null when the client did not send it.
		/// </summary>
		internal string Get(string key)
		{
			string value;
			return Fields.TryGetValue(key, out value) ? value : null;
		}
	}

	internal static class Program
	{
		private static readonly JsonSerializerOptions m_JsonOptions = new JsonSerializerOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		private static int Main(string[] args)
		{
			int port = 8080;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
				{
					i++;
				}
			}

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				listener.Start();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("GameServer: cannot listen on 127.0.0.1:" + port + ": " + ex.Message);
				return 1;
			}
			Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/api/");

			Handlers handlers = new Handlers(new GameState());
			// One request at a time: the client itself sends one at a time, and the state needs no locks.
			while (listener.IsListening)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Serve(context, handlers);
				}
				catch (Exception ex)
				{
					Console.WriteLine("  !! " + ex.GetType().Name + ": " + ex.Message);
				}
			}
			return 0;
		}

		private static void Serve(HttpListenerContext context, Handlers handlers)
		{
			HttpListenerRequest http = context.Request;
			string urlPath = http.Url.AbsolutePath;
			if (urlPath.StartsWith("/res/", StringComparison.Ordinal))
			{
				// The files a client downloads (Handlers.Resources.cs).
				byte[] file = Handlers.ResourceFile(urlPath.Substring(5));
				Console.WriteLine(http.HttpMethod + " " + urlPath + (file == null ? " (no such file)" : " -> " + file.Length + " bytes"));
				context.Response.StatusCode = file == null ? 404 : 200;
				if (file != null)
				{
					context.Response.ContentLength64 = file.Length;
					context.Response.OutputStream.Write(file, 0, file.Length);
				}
				context.Response.Close();
				return;
			}
			if (urlPath != "/api" && !urlPath.StartsWith("/api/", StringComparison.Ordinal))
			{
				Console.WriteLine(http.HttpMethod + " " + urlPath + " (not under /api/)");
				context.Response.StatusCode = 404;
				context.Response.Close();
				return;
			}

			Request request = new Request();
			request.Path = urlPath.Length > 5 ? urlPath.Substring(5) : string.Empty;
			request.Fields = ReadFields(http);
			request.Hs = http.QueryString["hs"];
			request.BaseUrl = http.Url.GetLeftPart(UriPartial.Authority) + "/";

			StringBuilder line = new StringBuilder();
			line.Append(DateTime.Now.ToString("HH:mm:ss")).Append(' ').Append(http.HttpMethod).Append(' ').Append(request.Path);
			if (request.Hs != null)
			{
				line.Append(" ?hs=").Append(request.Hs);
			}
			foreach (KeyValuePair<string, string> field in request.Fields)
			{
				line.Append(' ').Append(field.Key).Append('=').Append(field.Value);
			}
			Console.WriteLine(line.ToString());

			Dictionary<string, object> answer;
			try
			{
				answer = handlers.Handle(request);
			}
			catch (Exception ex)
			{
				// The client treats any status >= 400 as a lost connection, so a fault is an error code in vars.
				Console.WriteLine("  !! " + ex);
				answer = Handlers.Error(ServerError.GLOBAL_SERVER_ERROR);
			}

			string json = JsonSerializer.Serialize(answer, m_JsonOptions);
			Console.WriteLine("  -> " + json);
			byte[] body = new UTF8Encoding(false).GetBytes(json);
			context.Response.StatusCode = 200;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			if (http.HttpMethod != "HEAD")
			{
				context.Response.OutputStream.Write(body, 0, body.Length);
			}
			context.Response.Close();
		}

		/// <summary>
		/// The url-encoded form fields of the body, then those of the query that the body lacks (hs aside). A key
		/// sent twice keeps its first value, as the client's FormParams does; empty pairs (a trailing '&') are skipped.
		/// </summary>
		private static Dictionary<string, string> ReadFields(HttpListenerRequest http)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			if (http.HasEntityBody)
			{
				string body;
				using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				AddPairs(fields, body, false);
			}
			string query = http.Url.Query;
			if (query.Length > 1)
			{
				AddPairs(fields, query.Substring(1), true);
			}
			return fields;
		}

		private static void AddPairs(Dictionary<string, string> fields, string text, bool skipHs)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				if (!fields.ContainsKey(key) && !(skipHs && key == "hs"))
				{
					fields.Add(key, value);
				}
			}
		}
	}
}
