// Stand-in for the engine's web request class: real HTTP through HttpClient; a coroutine that yields
// it resumes once the reply (or the failure) is in.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly Task m_task;

		public string text { get; private set; }
		/// <summary>Null on success; else the status line or the failure.</summary>
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public bool isDone { get { return m_task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>POSTs postData with the headers given, or GETs when postData is null.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			m_task = Send(request);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false);
				foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
					responseHeaders[h.Key] = string.Join(", ", h.Value);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (HttpRequestException e)
			{
				text = "";
				error = e.Message;
			}
		}
	}
}
