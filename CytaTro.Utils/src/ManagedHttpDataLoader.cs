/*
 * Runs HTTP downloads and posts through WebClient's asynchronous calls and turns their completion
 * events into the base class events. Each Download or Post builds a fresh client in
 * InjectPropertiesForManaged, attaches the matching completion handler and starts the call. An
 * optional one-shot timer calls Cancel and sets isTimedOut, which the handlers read to report a
 * TimeoutException. Dispose detaches handlers according to IsPost.
 */
using System;
using System.Net;
using System.Threading;

namespace CytaTro.Utils
{
	public class ManagedHttpDataLoader : BaseHttpDataLoader
	{
		WebClient webClient;
		WebProxy webProxy;
		long accu;
		/// <summary>
		/// Written from the timer callback and reset for each request.
		/// </summary>
		bool isTimedOut;
		Timer timeoutTimer;

		public WebProxy WebProxy
		{
			get { return webProxy; }
			set { webProxy = value; }
		}

		public ManagedHttpDataLoader()
		{
		}

		public ManagedHttpDataLoader(string url) : base(url)
		{
		}

		/// <summary>
		/// Copies only the settings that are set: null proxy, empty user agent or content type, and
		/// null Headers are skipped.
		/// </summary>
		private void InjectPropertiesForManaged()
		{
			// A timer left from an earlier request would cancel this one when it fires.
			this.timeoutTimer?.Dispose();
			this.webClient = new WebClient();
			this.isTimedOut = false;
			if (WebProxy != null)
			{
				this.webClient.Proxy = WebProxy;
			}
			if (!string.IsNullOrEmpty(UserAgent))
			{
				this.webClient.Headers.Add(HttpRequestHeader.UserAgent, UserAgent);
			}
			if (!string.IsNullOrEmpty(ContentType))
			{
				this.webClient.Headers.Add(HttpRequestHeader.ContentType, ContentType);
			}
			if (Headers != null)
			{
				foreach (var header in Headers)
				{
					this.webClient.Headers.Add(header.Key, header.Value);
				}
			}

			if (TimeoutInMilliseconds > 0)
			{
				// When the timer fires it marks the timeout and cancels, so the completion handler
				// reports TimeoutException.
				this.timeoutTimer = new Timer(InternalTimeout, null, TimeoutInMilliseconds, Timeout.Infinite);
			}
		}

		/// <summary>
		/// Timer callbacks run on a thread-pool thread, not the caller's.
		/// </summary>
		private void InternalTimeout(object state)
		{
			this.isTimedOut = true;
			Cancel();
		}

		public override void Download()
		{
			// Parsing first means a malformed URL throws before any client or timer is created.
			var uri = new Uri(Url);
			InjectPropertiesForManaged();
			this.webClient.DownloadDataCompleted += InternalOnDownloadDataCompleted;
			this.webClient.DownloadProgressChanged += InternalOnDownloadProgressChanged;
			this.webClient.DownloadDataAsync(uri);
		}

		public override void Post(System.Collections.Generic.Dictionary<string, string> requestData)
		{
			base.Post(requestData);
			var uri = new Uri(Url);
			InjectPropertiesForManaged();
			// Posts attach no progress handler, so ProgressChanged fires only for Download.
			this.webClient.UploadValuesCompleted += InternalOnUploadValuesCompleted;
			// The pairs go out as a form-encoded body; a null dictionary throws in the loop.
			var newRequestData = new System.Collections.Specialized.NameValueCollection();
			foreach (var data in requestData)
			{
				newRequestData.Add(data.Key, data.Value);
			}
			this.webClient.UploadValuesAsync(uri, newRequestData);
		}

		public override void Post(byte[] requestData)
		{
			base.Post(requestData);
			var uri = new Uri(Url);
			InjectPropertiesForManaged();
			this.webClient.UploadDataCompleted += InternalOnUploadDataCompleted;
			this.webClient.UploadDataAsync(uri, requestData);
		}

		public override void Cancel()
		{
			// CancelAsync makes the pending call complete with Cancelled set, which reaches the
			// completion handler.
			if (this.webClient != null && this.webClient.IsBusy)
			{
				this.webClient.CancelAsync();
			}
		}

		void InternalOnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			this.accu += e.BytesReceived;
			RaiseProgressChanged(e.ProgressPercentage);
		}

		void InternalOnUploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
		{
			bool cancelled = e.Cancelled;
			// After a timeout, cancelled is still true but the error becomes a TimeoutException
			// instead of the client's own.
			Exception ex = this.isTimedOut ? new TimeoutException() : e.Error;
			// Result is read only on success because it throws when the call failed or was
			// cancelled.
			byte[] data = (e.Error == null) && (!e.Cancelled) ? e.Result : null;
			RaiseDownloadFinished(cancelled, ex, data);
		}

		void InternalOnUploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
		{
			bool cancelled = e.Cancelled;
			Exception ex = this.isTimedOut ? new TimeoutException() : e.Error;
			byte[] data = (e.Error == null) && (!e.Cancelled) ? e.Result : null;
			RaiseDownloadFinished(cancelled, ex, data);
		}

		void InternalOnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			bool cancelled = e.Cancelled;
			Exception ex = this.isTimedOut ? new TimeoutException() : e.Error;
			byte[] data = (e.Error == null) && (!e.Cancelled) ? e.Result : null;
			RaiseDownloadFinished(cancelled, ex, data);
		}

		public override void Dispose()
		{
			if (this.webClient != null)
			{
				// IsPost is never cleared, so after any Post the download handlers are not
				// detached here.
				if (IsPost)
				{
					this.webClient.UploadDataCompleted -= InternalOnUploadDataCompleted;
					this.webClient.UploadValuesCompleted -= InternalOnUploadValuesCompleted;
				}
				else
				{
					this.webClient.DownloadDataCompleted -= InternalOnDownloadDataCompleted;
					this.webClient.DownloadProgressChanged -= InternalOnDownloadProgressChanged;
				}
				this.webClient = null;
			}
		}
	}
}
