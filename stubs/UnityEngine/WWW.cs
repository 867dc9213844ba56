// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP request (GET, or POST of the form) handed on
// to System.Net.Http and run in the background; file:// URLs are read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Form fields to POST with WWW (sent as multipart/form-data, as Unity does).
	/// </summary>
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();

		public void AddField(string fieldName, string value)
		{
			this.fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			this.AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			this.files.Add(Tuple.Create(fieldName, contents, fileName));
		}

		/// <summary>
		/// The fields added by name and value, then the files by field name and file name (read by
		/// the Facebook stand-in, which records what is posted).
		/// </summary>
		internal List<KeyValuePair<string, string>> Posted
		{
			get
			{
				List<KeyValuePair<string, string>> posted = new List<KeyValuePair<string, string>>(this.fields);
				posted.AddRange(this.files.ConvertAll(f => new KeyValuePair<string, string>(f.Item1, f.Item3)));
				return posted;
			}
		}

		internal HttpContent ToContent()
		{
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in this.fields)
			{
				content.Add(new StringContent(field.Value), field.Key);
			}
			foreach (Tuple<string, byte[], string> file in this.files)
			{
				content.Add(new ByteArrayContent(file.Item2), file.Item1, file.Item3);
			}
			return content;
		}
	}

	/// <summary>
	/// A web request; a coroutine that yields it resumes once isDone. A failed request (no connection,
	/// a status other than 2xx, a timeout) sets error, as in Unity.
	/// </summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private volatile bool done;
		private byte[] data = new byte[0];
		private Texture2D cachedTexture;

		public WWW(string url) : this(url, (HttpContent)null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.ToContent())
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData == null ? null : new ByteArrayContent(postData))
		{
		}

		private WWW(string url, HttpContent content)
		{
			this.url = url;
			Task.Run(() => this.Send(content));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return this.done; }
		}

		public float progress
		{
			get { return this.done ? 1f : 0f; }
		}

		public string error { get; private set; }

		public byte[] bytes
		{
			get { return this.data; }
		}

		public string text
		{
			get { return this.done ? System.Text.Encoding.UTF8.GetString(this.data) : string.Empty; }
		}

		/// <summary>
		/// The downloaded image as a texture (a blank placeholder: images are not decoded here).
		/// </summary>
		public Texture2D texture
		{
			get { return this.cachedTexture ?? (this.cachedTexture = new Texture2D(8, 8) { name = this.url }); }
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}

		public void Dispose()
		{
		}

		private async Task Send(HttpContent content)
		{
			try
			{
				Uri uri = new Uri(this.url);
				if (uri.IsFile)
				{
					this.data = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				using (HttpResponseMessage response = content == null ? await client.GetAsync(uri) : await client.PostAsync(uri, content))
				{
					this.data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						this.error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				this.error = e is TaskCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				this.done = true;
			}
		}
	}
}
