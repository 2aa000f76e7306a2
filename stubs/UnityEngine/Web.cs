// Stand-in for the game engine (UnityEngine): web requests, made for real through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>A GET, or a POST of a form's fields. error is null on success.</summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task<string> request;
		private string _text, _error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Task.Run(async () =>
			{
				HttpResponseMessage answer = form == null ? await client.GetAsync(url)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				string body = await answer.Content.ReadAsStringAsync();
				if (!answer.IsSuccessStatusCode) throw new HttpRequestException((int)answer.StatusCode + " " + answer.ReasonPhrase);
				return body;
			});
		}

		public string url { get; }
		public bool isDone { get { return request.IsCompleted; } }

		/// <summary>Waits for the answer, then keeps its text or its error.</summary>
		internal bool Finish()
		{
			if (_text != null || _error != null) return true;
			try { _text = request.GetAwaiter().GetResult(); }
			catch (Exception e) { _error = e.Message; }
			return true;
		}

		public string text { get { Finish(); return _text; } }
		public string data { get { return text; } }
		public string error { get { Finish(); return _error; } }
		public Texture2D texture { get { return error == null ? new Texture2D() : null; } }
	}
}
