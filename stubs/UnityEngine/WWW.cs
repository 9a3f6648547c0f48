// Stand-in for the Unity engine: WWW/WWWForm over HttpClient (GET; POST form-urlencoded, multipart when binary data is added).
// The request starts at construction; reading isDone/error/text/bytes waits for it to finish, so runs are deterministic.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<(string name, byte[] data, string fileName, string mime)> m_files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_files.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		internal HttpContent Content()
		{
			if (m_files.Count == 0) return new FormUrlEncodedContent(m_fields);
			var multi = new MultipartFormDataContent();
			foreach (var f in m_fields) multi.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
			foreach (var f in m_files)
			{
				var part = new ByteArrayContent(f.data);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
				multi.Add(part, f.name, f.fileName);
			}
			return multi;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public string url { get; }
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			m_task = Fetch(url, form);
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				using (HttpResponseMessage r = form == null ? await s_client.GetAsync(url).ConfigureAwait(false)
					: await s_client.PostAsync(url, form.Content()).ConfigureAwait(false))
				{
					m_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception ex) { m_error = ex is TaskCanceledException ? "Request timeout" : ex.Message; }
		}

		void Wait() { try { m_task.Wait(); } catch (Exception) { } }
		/// <summary>
		/// Never returns false: it blocks until the request has ended, whereas Unity's isDone
		/// returns at once and stays false during a download.
		/// </summary>
		public bool isDone { get { Wait(); return true; } }
		public string error { get { Wait(); return m_error; } }
		public byte[] bytes { get { Wait(); return m_bytes; } }
		public string text { get { Wait(); return Encoding.UTF8.GetString(m_bytes); } }
		/// <summary>
		/// Does nothing, and the request keeps running; Unity's Dispose aborts an unfinished
		/// download and releases it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
