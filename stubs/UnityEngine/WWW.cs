// Stand-in for Unity's WWW and WWWForm (not rebuilt): a url-encoded form posted over HTTP in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Form fields for a POST
	/// </summary>
	public class WWWForm
	{
		private StringBuilder m_Body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0)
			{
				m_Body.Append('&');
			}
			m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
		}

		public byte[] data
		{
			get
			{
				return Encoding.UTF8.GetBytes(m_Body.ToString());
			}
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = "application/x-www-form-urlencoded";
				return result;
			}
		}
	}

	/// <summary>
	/// A POST request running in the background; Dispose stops it
	/// </summary>
	public class WWW : IDisposable
	{
		private static HttpClient m_Client = new HttpClient(new HttpClientHandler { UseCookies = false });
		private volatile bool m_Done;
		private CancellationTokenSource m_Cancel = new CancellationTokenSource();

		public string text;
		public string error;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		public bool isDone
		{
			get
			{
				return m_Done;
			}
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(() => Post(url, postData, headers));
		}

		private async Task Post(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				request.Content = new ByteArrayContent(postData);
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
					{
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using HttpResponseMessage response = await m_Client.SendAsync(request, m_Cancel.Token);
				text = await response.Content.ReadAsStringAsync(m_Cancel.Token);
				// Only the response's own headers are copied, not content headers such as
				// Content-Type, and no STATUS entry is added. Unity's WWW adds a STATUS entry
				// holding the status line.
				foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
				{
					responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
				}
				if ((int)response.StatusCode >= 400)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			m_Done = true;
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}
	}
}
