using Android.Content;
using Android.Graphics;
using Android.Net.Http;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using MelteNex.XF.Helpers;
using MelteNex.XF.Helpers.UI;
using MelteNex.XF.Views;
using MelteNex.XF.Views.Controls;
using System;
using System.Net;
using System.Threading.Tasks;
using TaltaBex;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Essentials;

[assembly:ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]

/// <summary>
/// A <see cref="Xamarin.Forms.WebView"/> renderer for Android
/// </summary>
internal class CustomWebViewRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<CustomWebView, Android.Webkit.WebView>
{
	#region Fields

	/// <summary>
	/// Gets/sets the intended height of the <see cref="Xamarin.Forms.WebView"/>
	/// </summary>
	int _eHeight;

	/// <summary>
	/// Gets/sets the navigation event to use when raising the <see cref="Xamarin.Forms.WebView"/>.Navigated event
	/// </summary>
	protected WebNavigationEvent LastNavigationEvent = WebNavigationEvent.NewPage;

	#endregion Fields

	#region Constructors

	/// <summary>
	/// Default constructor
	/// </summary>
	/// <param name="eContext">A <see cref="Context"/> for Xamarin.Forms</param>
	public CustomWebViewRenderer(Context eContext)
		: base(eContext)
	{
		AutoPackage = false;
	}

	#endregion Constructors

	#region Overridden Methods

	protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<CustomWebView> eChanges)
	{
		base.OnElementChanged(eChanges);

		if (Control is null)
			SetNativeControl(CreateNativeControl());

		UnsubscribeFromElementEvents(eChanges.OldElement);
		if (eChanges.NewElement is not null)
			SubscribeToElementEvents();

		LoadSource();
	}

	/// <summary>
	/// Creates and initializes the <see cref="Android.Webkit.WebView"/>
	/// </summary>
	/// <returns>A <see cref="Android.Webkit.WebView"/></returns>
	protected override Android.Webkit.WebView CreateNativeControl()
	{
		var eWebView = new Android.Webkit.WebView(Context)
		{
			LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent)
		};

		eWebView.SetWebViewClient(new CustomWebViewClient(this));
		eWebView.SetWebChromeClient(new CustomWebChromeClient());
		eWebView.Settings.JavaScriptEnabled = true;
		eWebView.Settings.DomStorageEnabled = true;

		eWebView.SetBackgroundColor(Android.Graphics.Color.Transparent);

		eWebView.SetLayerType(LayerType.Software, null);

		return eWebView;
	}

	/// <summary>
	/// Sets up the renderer event handlers
	/// </summary>
	protected virtual void SubscribeToElementEvents()
	{
		Element.GoBackRequested += GoBackRequested;
		Element.ReloadRequested +=	ReloadRequested;
		Element.GoForwardRequested += GoForwardRequested;
		Element.StopRequested += StopRequested;
		Element.EvalRequested += EvalRequested;
		Element.PropertyChanging += WebViewSourceChanging;

		SetupSourceChangedHandler();
	}
	/// <summary>
	/// Performs any needed clean up with the declared <see cref="CustomWebView"/>
	/// </summary>
	/// <param name="eElement">The <see cref="CustomWebView"/> to use</param>
	protected virtual void UnsubscribeFromElementEvents(CustomWebView eElement)
	{
		if (eElement != null)
		{
			eElement.GoBackRequested -= GoBackRequested;
			eElement.GoForwardRequested -= GoForwardRequested;
			eElement.ReloadRequested -= ReloadRequested;
			eElement.StopRequested -= StopRequested;
			eElement.EvalRequested -= EvalRequested;
			eElement.PropertyChanging -= WebViewSourceChanging;
		}
	}

	/// <summary>
	/// Releases the managed resources used by this <see cref="CustomWebViewRenderer"/> and child controls
	/// </summary>
	/// <param name="bDisposing">A boolean used to determine if managed objects are being disposed</param>
	protected override void Dispose(bool bDisposing)
	{
		if (bDisposing)
		{
			UnsubscribeFromElementEvents(Element);

			if (Control != null)
			{
				Control.StopLoading();
				Control.SetWebViewClient(null);
				Control.SetWebChromeClient(null);
			}
		}

		base.Dispose(bDisposing);
	}

	#endregion Overridden Methods

	#region Event Handlers

	void WebViewSourceChanging(object sender, PropertyChangingEventArgs e)
	{
		if (e.PropertyName is nameof(Xamarin.Forms.WebView.Source) or nameof(BindableObject.BindingContext))
			CleanupSourceChangedHandler(Element);
	}

	protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		base.OnElementPropertyChanged(sender, e);

		if (e.PropertyName is nameof(Xamarin.Forms.WebView.Source) or nameof(BindableObject.BindingContext))
			SetupSourceChangedHandler();
	}

	void SetupSourceChangedHandler()
	{
		var eElement = Element;
		if (eElement is not null)
		{
			if (WebViewSourceProvider.Get(Element) is not null)
				WebViewSourceProvider.Get(Element).PropertyChanged += OnSourcePropertyChanged;
		}
	}

	void CleanupSourceChangedHandler(CustomWebView eElement)
	{
		if (eElement is not null)
		{
			if (WebViewSourceProvider.Get(eElement) is not null)
				WebViewSourceProvider.Get(eElement).PropertyChanged -= OnSourcePropertyChanged;
		}
	}

	void OnSourcePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName is nameof(UrlWebViewSource.Url) or nameof(HtmlWebViewSource.Html))
			LoadSource();
	}

	void GoForwardRequested(object sender, EventArgs e)
	{
		if (Control.CanGoForward())
		{
			LastNavigationEvent = WebNavigationEvent.Forward;

			Control.GoForward();
		}

		UpdateNavigationState();
	}

	void GoBackRequested(object sender, EventArgs e)
	{
		if (Control.CanGoBack())
		{
			LastNavigationEvent = WebNavigationEvent.Back;

			Control.GoBack();
		}

		UpdateNavigationState();
	}

	/// <summary>
	/// Updates whether the element can navigate back or forward
	/// </summary>
	protected void UpdateNavigationState()
	{
		Element.CanGoBack = Control.CanGoBack();
		Element.CanGoForward = Control.CanGoForward();
	}

	void ReloadRequested(object sender, EventArgs e)
	{
		LastNavigationEvent = WebNavigationEvent.Refresh;

		Control?.Reload();
	}

	void StopRequested(object sender, EventArgs e)
	{
		Control?.StopLoading();
	}

	void EvalRequested(object sender, string e)
	{
		EvaluateScript(e);
	}

	/// <summary>
	/// Evaluates the specified script
	/// </summary>
	/// <param name="sScript">The script to evaluate</param>
	protected virtual void EvaluateScript(string sScript)
	{
		Control?.LoadUrl(string.Format(StringResources.Lookup(23619), sScript));
	}

	/// <summary>
	/// Updates the <see cref="Xamarin.Forms.WebView"/> source
	/// </summary>
	protected virtual void LoadSource()
	{
		var eElement = Element;
		var eControl = Control;

		if (eElement is null || eControl is null)
			return;

		if (eElement.HeightRequest < 0)
		{
			ViewTreeObserver.IOnPreDrawListener eOnPreDrawListener = new PreDrawListener(this);
			eControl.ViewTreeObserver.AddOnPreDrawListener(eOnPreDrawListener);
		}

		if (WebViewSourceProvider.Get(Element) is UrlWebViewSource eUrlWebViewSource)
		{
			LoadUrlSource(eUrlWebViewSource.Url);
		}
		else if (WebViewSourceProvider.Get(Element) is HtmlWebViewSource eHtmlWebViewSource)
		{
			LoadHtmlSource(eHtmlWebViewSource.Html, eHtmlWebViewSource.BaseUrl);
		}

		UpdateNavigationState();
	}

	/// <summary>
	/// Sets the specified source
	/// </summary>
	/// <param name="s">The path of the URL to load</param>
	protected virtual void LoadUrlSource(string s)
	{
		if (Control is null)
			return;

		string sUrl = s;

		if (sUrl is null)
			return;

		if (!Uri.TryCreate(s, UriKind.Absolute, out _))
		{
			if (Uri.TryCreate(StringResources.Lookup(23635) + s, UriKind.Absolute, out _))
			{
				sUrl = StringResources.Lookup(23635) + s;
			}
			else
			{
				AppLog.Log("Failed to create a valid URL out of '" + s + "'. Error: No internet access or malformed URL.", null, StringResources.Lookup(24501), TaltaBex.RoyalLogEntry.Severities.Error, null, null);

				return;
			}
		}

		Control.LoadUrl(sUrl);
	}

	/// <summary>
	/// Loads the specified HTML source
	/// </summary>
	/// <param name="sHtml">The HTML to load</param>
	/// <param name="sBaseUrl">The base URL to use when loading the HTML source</param>
	protected virtual void LoadHtmlSource(string sHtml, string sBaseUrl)
	{
		if (Control is null)
			return;

		if (sHtml is null)
		{
			AppLog.Log("WebView HTML source is null", null, null, TaltaBex.RoyalLogEntry.Severities.Debug, null, null);

			return;
		}

		if (sBaseUrl is null)
			sBaseUrl = "file:///android_asset/";

		sHtml = sHtml.Replace(StringResources.Lookup(24213), AppNameProvider.Get()).
			Replace(StringResources.Lookup(24303), AppVersionProvider.Get().ToString()).
			Replace(StringResources.Lookup(24314), DateTime.Now.Year.ToString());

		Control.LoadDataWithBaseURL(sBaseUrl, sHtml, "text/html", "UTF-8", null);
	}

	/// <summary>
	/// Raises the navigated event for the current page
	/// </summary>
	protected virtual void OnPageNavigated()
	{
		Element.RaiseNavigated(new WebNavigatedEventArgs(LastNavigationEvent, WebViewSourceProvider.Get(Element), Control.Url, WebNavigationResult.Success));
		SetLoadingFinished();
	}

	/// <summary>
	/// Marks the loading as finished
	/// </summary>
	protected virtual void SetLoadingFinished()
	{
		Element.IsLoading = false;
		LastNavigationEvent = WebNavigationEvent.NewPage;
		UpdateNavigationState();
	}

	private void SetMinimumHeight(int eMinHeight)
	{
		_eHeight = (int)Context.ToPixels(eMinHeight);

		((IVisualElementController)Element).InvalidateMeasure(Xamarin.Forms.Internals.InvalidationTrigger.MeasureChanged);
	}

	public override SizeRequest GetDesiredSize(int eWidthConstraint, int eHeightConstraint)
	{
		var eResult = base.GetDesiredSize(eWidthConstraint, eHeightConstraint);

		if (_eHeight > 0)
		{
			eResult.Request = new Size(eResult.Request.Width, Math.Max(eResult.Request.Height, _eHeight));
			eResult.Minimum = new Size(eResult.Minimum.Width, Math.Max(eResult.Minimum.Height, _eHeight));
		}

		return eResult;
	}

	#endregion Event Handlers

	#region Internal classes

	/// <summary>
	/// The WebView client
	/// </summary>
	internal class CustomWebViewClient : Android.Webkit.WebViewClient
	{
		#region Fields

		/// <summary>
		/// The renderer that handles the web events
		/// </summary>
		protected readonly WeakReference<CustomWebViewRenderer> RendererReference;

		/// <summary>
		/// The number of authentication requests received for the current page
		/// </summary>
		int _iReceivedErrorCount;

		/// <summary>
		/// A boolean used to determine if the user canceled an authentication request
		/// </summary>
		bool _bCanceledAuthenticationRequest;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eSwWebViewRenderer">The <see cref="CustomWebViewRenderer"/> to use to handle web events</param>
		public CustomWebViewClient(CustomWebViewRenderer eSwWebViewRenderer)
			: base()
		{
			RendererReference = new WeakReference<CustomWebViewRenderer>(eSwWebViewRenderer);
		}

		#endregion Constructors

		#region Overridden Methods

		/// <summary>
		/// Handles a URL to be loaded
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="url">The URL to use</param>
		[Obsolete]
		public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
		{
			if (RendererReference is not null && RendererReference.TryGetTarget(out var eWebViewRenderer))
			{
				var urlWebViewSource = new UrlWebViewSource { Url = url };
				var eArgs = new WebNavigatingEventArgs(eWebViewRenderer.LastNavigationEvent, urlWebViewSource, url);

				eWebViewRenderer.Element.RaiseNavigating(eArgs);

				if (!eArgs.Cancel)
				{
					Android.Net.Uri eRequestUri = Android.Net.Uri.Parse(url);

					if (eRequestUri.Scheme != StringResources.Lookup(24259) && eRequestUri.Scheme != StringResources.Lookup(24262))
					{
						//An attempt was made to open some other usable URI from within the WebView
						//Control, so handle the request with the appropriate platform action.
						try
						{
							eWebViewRenderer.Context.StartActivity(new Intent(StringResources.Lookup(24284), eRequestUri));
						}
						catch (ActivityNotFoundException)
						{
						}
						view.StopLoading();

						//Cancel navigation of the WebView - this allows for proper handling of this action on
						//the application-level
						return true;
					}
					else
					{
						return base.ShouldOverrideUrlLoading(view, url);
					}
				}
				else
				{
					view.StopLoading();
					return true;
				}
			}

			return base.ShouldOverrideUrlLoading(view, url);
		}

		/// <summary>
		/// Raised when a new <see cref="Android.Webkit.WebView"/> page is being loaded
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="url">The URL to load</param>
		/// <param name="facIcon">A favicon for the page</param>
		public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap facIcon)
		{
			base.OnPageStarted(view, url, facIcon);

			if (RendererReference is not null && RendererReference.TryGetTarget(out var eWebViewRenderer))
				eWebViewRenderer.Element.IsLoading = true;

			_iReceivedErrorCount = 0;
			_bCanceledAuthenticationRequest = false;
		}

		/// <summary>
		/// Raised when a <see cref="Android.Webkit.WebView"/> page has been loaded
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="url">The URL of the page</param>
		public override void OnPageFinished(Android.Webkit.WebView view, string url)
		{
			base.OnPageFinished(view, url);

			if (RendererReference is not null && RendererReference.TryGetTarget(out var eWebViewRenderer))
				eWebViewRenderer.OnPageNavigated();
		}

		/// <summary>
		/// Raised when an SSL error occurs
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="handler">A <see cref="SslErrorHandler"/></param>
		/// <param name="error">An SSL error</param>
		public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, SslError error)
		{
			void OnTrustResponse(Task<bool> eTask) { if (eTask?.Result is true) handler.Proceed(); else handler.Cancel(); }

			AppLog.Log(StringResources.Lookup(24121) + error.Url + StringResources.Lookup(24072), string.Format(StringResources.Lookup(24074), error.PrimaryError), null, TaltaBex.RoyalLogEntry.Severities.Warning, null, null);

			if (RendererReference is not null && RendererReference.TryGetTarget(out var eWebViewRenderer))
			{
				string eUrl = new Uri(error.Url).Host;
				string eCommonName = error.Certificate?.X509Certificate?.SubjectDN?.Name;

				if (eCommonName?.StartsWith("CN=") is true)
					eCommonName = eCommonName[3..];

				_ = eWebViewRenderer.Element.TrustInvalidCertificate(view.Title, eUrl, eCommonName).ContinueWith(OnTrustResponse);
			}
			else
				base.OnReceivedSslError(view, handler, error);
		}

		/// <summary>
		/// Raised when a server or proxy server requests for authentication from the user
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="handler">A <see cref="HttpAuthHandler"/></param>
		/// <param name="host">The host requesting the authentication</param>
		/// <param name="realm">The realm requesting the authentication</param>
		public override async void OnReceivedHttpAuthRequest(Android.Webkit.WebView view, HttpAuthHandler handler, string host, string realm)
		{
			_iReceivedErrorCount++;

			if (RendererReference is null || !RendererReference.TryGetTarget(out var eWebViewRenderer))
				return;

			bool eAuthenticationFlow = CredentialsRequestAllowed.Get(eWebViewRenderer.Element);

			string sUserName = null;
			string sPassword = null;

			//Attempting authentication
			if (_iReceivedErrorCount == 1 && eAuthenticationFlow)
			{
				sUserName = CredentialUserNameProvider.Get(eWebViewRenderer.Element);
				sPassword = CredentialPasswordProvider.Get(eWebViewRenderer.Element);
			}

			if (string.IsNullOrEmpty(sUserName) && string.IsNullOrEmpty(sPassword))
			{
				//Display a login dialog
				var eAuthenticationResult = await eWebViewRenderer.Element.GetCredentials(string.Format(CredentialPromptFormat.Get(), host), sUserName, sPassword);
				var eCredential = eAuthenticationResult is null ? null : SelectedCredentialSource.Get(eAuthenticationResult);

				sUserName = eCredential?.UserName ?? (eAuthenticationResult is null ? null : CredentialUsernameSource.Get(eAuthenticationResult));
				sPassword = eCredential?.Password ?? (eAuthenticationResult is null ? null : CredentialPasswordSource.Get(eAuthenticationResult));
			}

			if (!string.IsNullOrEmpty(sUserName) || !string.IsNullOrEmpty(sPassword))
				handler.Proceed(sUserName, sPassword);
			else
			{
				handler.Cancel();
				_bCanceledAuthenticationRequest = true;
			}
		}

		/// <summary>
		/// Raised when an HTTP error occurs while loading
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="request">The <see cref="IWebResourceRequest"/> to use</param>
		/// <param name="errorResponse">The <see cref="WebResourceResponse"/> to use</param>
		public override async void OnReceivedHttpError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
		{
			AppLog.Log(string.Format(StringResources.Lookup(22627), request.Url), string.Format(StringResources.Lookup(22601), request.IsForMainFrame, errorResponse.StatusCode, errorResponse.ReasonPhrase), null, TaltaBex.RoyalLogEntry.Severities.Error, null, null);

			if (errorResponse.StatusCode == (int)HttpStatusCode.Unauthorized && !_bCanceledAuthenticationRequest)
				return;

			if (!request.IsForMainFrame)
				return;

			if (view.CanGoBack())
				view.GoBack();
			else
				view.StopLoading();

			await AlertDialogService.ShowAsync(view.Title, string.Format(HttpStatusFormat.Get(), errorResponse.StatusCode, errorResponse.ReasonPhrase), CancelButtonText.Value);

			if (RendererReference is not null && RendererReference.TryGetTarget(out var eErrorRenderer))
				eErrorRenderer.SetLoadingFinished();
		}

		/// <summary>
		/// Raised when an error occurs while loading
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="request">The <see cref="IWebResourceRequest"/> to use</param>
		/// <param name="error">The <see cref="WebResourceError"/> that occurred</param>
		public override async void OnReceivedError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
		{
			AppLog.Log(string.Format(StringResources.Lookup(22876), request.Url), string.Format(StringResources.Lookup(22719), request.IsForMainFrame, error.ErrorCode, error.Description), null, TaltaBex.RoyalLogEntry.Severities.Error, null, null);

			if (!request.IsForMainFrame)
				return;

			await AlertDialogService.ShowAsync(view.Title, string.Format(ErrorMessageFormat.Get(), error.Description), CancelButtonText.Value);

			if (RendererReference is not null && RendererReference.TryGetTarget(out var eErrorRenderer))
				eErrorRenderer.SetLoadingFinished();
		}

		/// <summary>
		/// Raised when an error occurs while loading
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="errorCode">The <see cref="ClientError"/> that occurred</param>
		/// <param name="description">The error description</param>
		/// <param name="failingUrl">The URL that failed</param>
		[Obsolete]
		public override async void OnReceivedError(Android.Webkit.WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
		{
			AppLog.Log(StringResources.Lookup(22929) + failingUrl + StringResources.Lookup(23036), string.Format(StringResources.Lookup(23038), errorCode, description), null, TaltaBex.RoyalLogEntry.Severities.Error, null, null);

			await AlertDialogService.ShowAsync(view.Title, string.Format(ErrorMessageFormat.Get(), description), CancelButtonText.Value);

			if (RendererReference is not null && RendererReference.TryGetTarget(out var eErrorRenderer))
				eErrorRenderer.SetLoadingFinished();
		}

		/// <summary>
		/// Updates the web view progress
		/// </summary>
		void UpdateProgress()
		{
			if (RendererReference is null || !RendererReference.TryGetTarget(out var eWebViewRenderer))
				return;

			eWebViewRenderer.UpdateNavigationState();
		}

		#endregion Overridden Methods
	}

	/// <summary>
	/// Custom chrome client
	/// </summary>
	internal class CustomWebChromeClient : Android.Webkit.WebChromeClient
	{
		#region Overridden Methods

		/// <summary>
		/// Overrides the client to allow the use of geolocation
		/// </summary>
		/// <param name="origin">The origin</param>
		/// <param name="callback">The permission callback</param>
		public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				var eLocationStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

				if (eLocationStatus == PermissionStatus.Granted)
				{
					callback.Invoke(origin, true, false);
					return;
				}

				if (Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>())
					await AlertDialogService.ShowAsync(PermissionDialogTitleProvider.Get(), string.Format(PermissionRationaleFormat.Get(), origin), OkButtonText.Value);

				eLocationStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
				callback.Invoke(origin, eLocationStatus == PermissionStatus.Granted, false);
			});
		}

		/// <summary>
		/// Overrides the client to allow JavaScript URI schemes and use of the JavaScript alert dialog box
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="url">The URL to use</param>
		/// <param name="message">A message to go with the alert dialog</param>
		/// <param name="result">A <see cref="JsResult"/></param>
		/// <returns>True if the alert was handled; false, otherwise</returns>
		public override bool OnJsAlert(Android.Webkit.WebView view, string url, string message, JsResult result)
		{
			void OnContinueResponse(Task eTask) { result.Confirm(); }

			if (string.IsNullOrEmpty(message))
				message = string.Empty;

			AlertDialogService.ShowAsync(view.Title, message, OkButtonText.Value).ContinueWith(OnContinueResponse);

			return true;
		}

		/// <summary>
		/// Overrides the client to allow JavaScript URI schemes and use of the JavaScript confirm dialog box
		/// </summary>
		/// <param name="view">The <see cref="Android.Webkit.WebView"/> to use</param>
		/// <param name="url">The URL to use</param>
		/// <param name="message">A message to go with the alert dialog</param>
		/// <param name="result">A <see cref="JsResult"/></param>
		/// <returns>True if the alert was handled; false, otherwise</returns>
		public override bool OnJsConfirm(Android.Webkit.WebView view, string url, string message, JsResult result)
		{
			void OnContinueResponse(Task<bool> eTask) { if (eTask?.Result is true) result.Confirm(); else result.Cancel(); }

			if (string.IsNullOrEmpty(message))
				message = string.Empty;

			_ = ConfirmDialogService.ShowAsync(view.Title, message, OkButtonText.Value, CancelButtonText.Value).ContinueWith(OnContinueResponse);

			return true;
		}

		/// <summary>
		/// Logs messages from <see cref="Android.Webkit.WebView"/> to the app log
		/// </summary>
		/// <param name="eConsoleMessage">The <see cref="ConsoleMessage"/> to be logged</param>
		/// <returns>True, on success; false, otherwise</returns>
		public override bool OnConsoleMessage(ConsoleMessage eConsoleMessage)
		{
			AppLog.Log(string.Format(StringResources.Lookup(23347), eConsoleMessage.SourceId(), eConsoleMessage.LineNumber(), eConsoleMessage.Message()), null, null, TaltaBex.RoyalLogEntry.Severities.Information, null, null);

			return base.OnConsoleMessage(eConsoleMessage);
		}

		#endregion Overridden Methods
	}

	/// <summary>
	/// A custom draw listener
	/// </summary>
	private class PreDrawListener : Java.Lang.Object, ViewTreeObserver.IOnPreDrawListener
	{
		/// <summary>
		/// Gets/sets the <see cref="CustomWebViewRenderer"/> instance
		/// </summary>
		private readonly WeakReference<CustomWebViewRenderer> _eSwWebViewRenderer;

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="eSwWebViewRenderer">The <see cref="CustomWebViewRenderer"/> instance</param>
		public PreDrawListener(CustomWebViewRenderer eSwWebViewRenderer)
		{
			_eSwWebViewRenderer = new WeakReference<CustomWebViewRenderer>(eSwWebViewRenderer);
		}

		/// <summary>
		/// Raised to update metrics after the draw was initiated
		/// </summary>
		/// <returns>True while the content is not ready; false, otherwise</returns>
		public bool OnPreDraw()
		{
			Android.Webkit.WebView eControl = null;
			CustomWebView eWebView = null;

			if (!_eSwWebViewRenderer.TryGetTarget(out var eWebViewRenderer))
				return true;

			eControl = eWebViewRenderer.Control;
			eWebView = eWebViewRenderer.Element;

			if (eWebView is null || eControl is null)
				return true;

			int eContentHeight = eControl.ContentHeight;

			if (eContentHeight <= 0)
				return true;

			//NOTE: We remove the listener because it gets raised every time the WebView is redrawn
			eControl.ViewTreeObserver.RemoveOnPreDrawListener(this);

			if (eContentHeight == eWebView.Height)
				return false;
			else if (eWebView.HeightRequest < 0)
			{
				//NOTE: Height was not initially set after loading, so we ensure it resizes itself after being drawn
				eWebViewRenderer.SetMinimumHeight(eContentHeight);
			}

			return false;
		}
	}

	#endregion Internal classes
}
