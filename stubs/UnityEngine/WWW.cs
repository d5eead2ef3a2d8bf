// Part of the stand-in for the Unity engine (UnityEngine.dll): WWW and WWWForm, real HTTP through HttpClient.
// A WWW starts its request at once and finishes on its own (isDone); a coroutine that yields it goes on when it is
// done. Without a form it is a GET; with a WWWForm a POST of the form's fields (application/x-www-form-urlencoded).
// "file://" URLs, and plain absolute paths (what Application.streamingAssetsPath gives on a desktop), read the file.
// error is null on success, "CODE Reason" for an HTTP error status, or the exception's message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task m_Task;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_AssetBundle;
		bool m_AssetBundleRead;

		public WWW(string url)
		{
			m_Url = url;
			m_Task = Task.Run(() => Run(url, null, null));
		}

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			byte[] data = form == null ? null : form.data;
			m_Task = Task.Run(() => Run(url, data, form == null ? null : form.contentType));
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }

		/// <summary>Null while running and on success.</summary>
		public string error { get { return m_Done ? m_Error : null; } }

		/// <summary>The body (waits for the request, as reading it before isDone did in Unity 3.x).</summary>
		public byte[] bytes
		{
			get
			{
				Wait();
				return m_Bytes ?? new byte[0];
			}
		}

		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		/// <summary>A new blank texture (a PNG body gives its size).</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (!Object.IsNull(tex))
				tex.LoadImage(bytes);
		}

		/// <summary>The body read as an asset bundle (the JSON form of AssetBundle.cs), once; null if it is none.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_AssetBundleRead)
				{
					byte[] b = bytes;
					m_AssetBundleRead = true;
					if (m_Error == null)
						m_AssetBundle = AssetBundle.FromBytes(b, m_Url);
				}
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}

		/// <summary>Form encoding: '+' for spaces, %xx for the rest.</summary>
		public static string EscapeURL(string s)
		{
			return s == null ? null : System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
		}

		void Wait()
		{
			if (!m_Done)
			{
				try
				{
					m_Task.Wait();
				}
				catch (AggregateException)
				{
				}
			}
		}

		async Task Run(string url, byte[] postData, string contentType)
		{
			try
			{
				string file = LocalFile(url);
				if (file != null)
				{
					if (File.Exists(file))
						m_Bytes = await File.ReadAllBytesAsync(file, m_Cancel.Token).ConfigureAwait(false);
					else
						m_Error = "Couldn't open file " + file;
				}
				else
				{
					using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
					{
						if (postData != null)
						{
							request.Content = new ByteArrayContent(postData);
							request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
						}
						using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
						{
							m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							if (!response.IsSuccessStatusCode)
								m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				m_Error = "Aborted";
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		static string LocalFile(string url)
		{
			if (string.IsNullOrEmpty(url))
				return null;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string rest = url.Substring(7);
				if (rest.StartsWith("localhost/"))
					rest = rest.Substring(9);
				return Uri.UnescapeDataString(rest);
			}
			if (url.IndexOf("://", StringComparison.Ordinal) < 0 && Path.IsPathRooted(url))
				return url;
			return null;
		}
	}

	/// <summary>The fields of a POST, sent as application/x-www-form-urlencoded.</summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		internal string contentType { get { return "application/x-www-form-urlencoded"; } }

		internal byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0)
						sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
