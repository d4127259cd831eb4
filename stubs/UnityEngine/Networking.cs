// Stand-in for the Unity engine (not rebuilt): UnityWebRequest for file:// and http(s):// addresses.
// The request runs when sent; isDone turns true on the next frame, as a download takes a frame at
// least.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }
		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		public string url { get; private set; }
		public DownloadHandler downloadHandler { get; private set; }
		readonly UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();

		public bool isDone { get { return operation.isDone; } }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Reports only 0 before the request is done and 1 after it, unlike Unity, which reports
		/// the fraction downloaded so far.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : 0f; } }

		public static UnityWebRequest Get(string uri)
		{
			UnityWebRequest request = new UnityWebRequest();
			request.url = uri;
			request.downloadHandler = new DownloadHandler();
			return request;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
				}
				else
				{
					HttpResponseMessage response = client.GetAsync(uri).Result;
					downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode)
					{
						isHttpError = true;
						error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = "Cannot connect to destination host (" + (e.InnerException ?? e).Message + ")";
				downloadHandler.data = null;
			}
			operation.readyFrame = Time.frameCount + 1;
			return operation;
		}

		/// <summary>
		/// Does nothing, unlike Unity, where Dispose frees the request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
