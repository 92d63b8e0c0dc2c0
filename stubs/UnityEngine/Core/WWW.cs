// Stands in for the Unity engine: WWW and WWWForm, over real HTTP (HttpClient). file:// URLs read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		class Reply
		{
			public byte[] bytes = new byte[0];
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		readonly Task<Reply> m_task;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();

		public WWW(string url) : this(url, (byte[])null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		// postData null: GET; else POST.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			Dictionary<string, string> requestHeaders = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
			m_task = Task.Run(() => Send(url, postData, requestHeaders, m_cancel.Token));
		}

		static async Task<Reply> Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken cancel)
		{
			Reply reply = new Reply();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					reply.bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return reply;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					if (!headers.ContainsKey("Content-Type"))
					{
						headers["Content-Type"] = "application/x-www-form-urlencoded";
					}
				}
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(header.Key);
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (HttpResponseMessage response = await s_client.SendAsync(request, cancel))
				{
					reply.bytes = await response.Content.ReadAsByteArrayAsync(cancel);
					int code = (int)response.StatusCode;
					reply.headers["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
					foreach (var header in response.Headers)
					{
						reply.headers[header.Key] = string.Join(", ", header.Value);
					}
					foreach (var header in response.Content.Headers)
					{
						reply.headers[header.Key] = string.Join(", ", header.Value);
					}
					if (code >= 400)
					{
						reply.error = code + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null)
				{
					inner = inner.InnerException;
				}
				reply.error = inner.Message;
			}
			return reply;
		}

		Reply Done
		{
			get { return m_task.IsCompleted ? m_task.Result : null; }
		}

		public string url
		{
			get { return m_url; }
		}

		public bool isDone
		{
			get { return m_task.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public float progress
		{
			// Jumps straight from 0 to 1 when the request finishes, unlike Unity, which reports
			// the fraction downloaded so far.
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return Done == null ? null : Done.error; }
		}

		public byte[] bytes
		{
			get { return Done == null ? new byte[0] : Done.bytes; }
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

		public Dictionary<string, string> responseHeaders
		{
			get { return Done == null ? new Dictionary<string, string>() : Done.headers; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public AssetBundle assetBundle
		{
			get { return AssetBundle.LoadFromMemory(bytes); }
		}

		public void Dispose()
		{
			m_cancel.Cancel();
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return LoadFromCacheOrDownload(url, version.ToString());
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			return LoadFromCacheOrDownload(url, hash.ToString());
		}

		static WWW LoadFromCacheOrDownload(string url, string version)
		{
			// Downloads every time, unlike Unity, which serves the cached copy when the version
			// matches. A reply with no error only records the URL and version with Caching.
			WWW www = new WWW(url);
			www.m_task.ContinueWith(t =>
			{
				if (t.Result.error == null)
				{
					Caching.Add(url, version);
				}
			});
			return www;
		}
	}

	public class WWWForm
	{
		class Field
		{
			public string name;
			public byte[] data;
			public string fileName;
			public string mimeType;
		}

		readonly List<Field> m_fields = new List<Field>();
		readonly string m_boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");
		bool m_multipart;

		public void AddField(string fieldName, string value)
		{
			AddField(fieldName, value, Encoding.UTF8);
		}

		public void AddField(string fieldName, string value, Encoding e)
		{
			m_fields.Add(new Field { name = fieldName, data = e.GetBytes(value ?? "") });
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_multipart = true;
			m_fields.Add(new Field { name = fieldName, data = contents, fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		// url-encoded fields, or a multipart body once binary data is added.
		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				if (!m_multipart)
				{
					List<string> pairs = new List<string>();
					foreach (Field f in m_fields)
					{
						pairs.Add(WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)));
					}
					byte[] text = Encoding.UTF8.GetBytes(string.Join("&", pairs));
					body.Write(text, 0, text.Length);
					return body.ToArray();
				}
				foreach (Field f in m_fields)
				{
					string head = "--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\""
						+ (f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType : "\r\nContent-Type: text/plain; charset=\"utf-8\"")
						+ "\r\n\r\n";
					byte[] headBytes = Encoding.UTF8.GetBytes(head);
					body.Write(headBytes, 0, headBytes.Length);
					body.Write(f.data, 0, f.data.Length);
					body.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n");
				body.Write(end, 0, end.Length);
				return body.ToArray();
			}
		}
	}
}
