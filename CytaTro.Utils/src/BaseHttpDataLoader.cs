/*
 * Abstract base for an HTTP loader that holds request settings (URL, user agent, content type,
 * extra headers, timeout, caller data) and two events. Subclasses perform the request and report
 * through RaiseProgressChanged and RaiseDownloadFinished. The Post overloads here only set IsPost,
 * so overriders call them first.
 */
using System;
using System.Collections.Generic;

namespace CytaTro.Utils
{
	public abstract partial class BaseHttpDataLoader : IDisposable
	{
		public const string USERAGENT_CSQUERY = "Mozilla/5.0 (compatible; CsQuery/1.3)";

		object userData;
		string url;
		string userAgent;
		string contentType;
		Dictionary<string, string> headers;
		bool isPost;
		/// <summary>
		/// Only positive values start a timeout in ManagedHttpDataLoader.
		/// </summary>
		public int TimeoutInMilliseconds;

		public object UserData
		{
			get { return userData; }
			set { this.userData = value; }
		}

		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		public string UserAgent
		{
			get { return userAgent; }
			set { userAgent = value; }
		}

		public string ContentType
		{
			get { return contentType; }
			set { contentType = value; }
		}

		public Dictionary<string, string> Headers
		{
			get { return headers; }
			set { headers = value; }
		}

		public bool IsPost
		{
			get { return isPost; }
			private set { isPost = value; }
		}

		public delegate void ProgressChangedHandler(object sender, int progressPercentage);

		public delegate void DownloadFinishedHandler(object sender, bool cancelled, Exception error, byte[] data);

		/// <summary>
		/// Starting with an empty delegate lets the Raise methods invoke the events without a null
		/// check.
		/// </summary>
		public event ProgressChangedHandler ProgressChanged = delegate { };

		public event DownloadFinishedHandler DownloadFinished = delegate { };

		/// <summary>
		/// Chains to the URL constructor with an empty URL, which must be set before a request.
		/// </summary>
		protected BaseHttpDataLoader() : this(string.Empty)
		{
		}

		protected BaseHttpDataLoader(string url)
		{
			this.url = url;
		}

		public abstract void Download();

		public virtual void Post(Dictionary<string, string> requestData)
		{
			IsPost = true;
		}

		public virtual void Post(byte[] requestData)
		{
			IsPost = true;
		}

		protected void RaiseProgressChanged(int progressPercentage)
		{
			ProgressChanged(this, progressPercentage);
		}

		protected void RaiseDownloadFinished(bool cancelled, Exception error, byte[] data)
		{
			DownloadFinished(this, cancelled, error, data);
		}

		public abstract void Cancel();

		public abstract void Dispose();
	}
}
