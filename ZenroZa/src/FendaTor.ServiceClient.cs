/*
 * Dispatches one request according to the hosting mode and always hands its caller text: the local
 * handler's result, the HTTP response body, or an error response serialized to JSON. Local mode
 * raises the supplied ExecuteLocally handler and reads LocalExecutionResult from the event args.
 * Self-hosted mode posts the serialized request over one lazily created, process-wide HttpClient
 * and blocks until the body is read.
 */
using System;
using CytaTro.Server.DraroTec;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using System.Threading.Tasks;

internal static class RoyalRequestDispatcher
{
    /// <summary>
    /// Created on first use by SendHttpRequest unless a caller has already set Client; once set, it
    /// is reused for every request.
    /// </summary>
    private static HttpClient client;


    /// <summary>
    /// Any exception, including an unknown mode or a missing executeLocally handler, becomes a
    /// State_ConnectionError response that keeps request.ID. Local mode can return null when the
    /// handler never sets LocalExecutionResult.
    /// </summary>
    internal static string ExecuteRequest(CytaTro.Server.DraroTec.DraroTecRequest request, CytaTro.Server.DraroTec.DraroTecHostingConfig config, string modulePath = "", EventHandler<CytaTro.Server.DraroTec.DraroTecEventArgs> executeLocally = null)
    {
        CytaTro.Server.DraroTec.DraroTecEventArgs eventArgs = null;
        string result = null;

        CytaTro.Server.DraroTec.DraroTecResponse errorResponse = new CytaTro.Server.DraroTec.DraroTecResponse(request.ID);
        errorResponse.Request = request;

        try
        {
            CytaTro.Server.DraroTec.FendaTorHostingMode mode = config.ServiceHostingMode;

            if (mode == CytaTro.Server.DraroTec.FendaTorHostingMode.Local)
            {
                eventArgs = new CytaTro.Server.DraroTec.DraroTecEventArgs(request);
                // The handler runs synchronously with a null sender and is expected to fill
                // eventArgs.LocalExecutionResult.
                executeLocally.Invoke(null, eventArgs);
                result = eventArgs.LocalExecutionResult;
            }
            else if (mode == CytaTro.Server.DraroTec.FendaTorHostingMode.SelfHosted)
            {
                result = SendHttpRequest(request, config);
            }
            else
                throw new Exception(StringResources.Lookup(18341));
        }
        catch (Exception ex)
        {
            errorResponse.State = CytaTro.Server.DraroTec.ResponseStates.State_ConnectionError;
            errorResponse.RequestException = CytaTro.Server.DraroTec.SerializableException.FromException(ex);
            result = Newtonsoft.Json.JsonConvert.SerializeObject(errorResponse);
        }

        return result;
    }

    public static HttpClient Client
    {
        get { return client; }
        set { client = value; }
    }

    private static string SendHttpRequest(CytaTro.Server.DraroTec.DraroTecRequest request, CytaTro.Server.DraroTec.DraroTecHostingConfig config)
    {
        byte[] bytes;

        string requestJson =
                           CytaTro.Server.DraroTec.SharedUtils.Serialize<CytaTro.Server.DraroTec.DraroTecRequest>(request);
        // The URL combines the server address with the request's module name, module version,
        // action name and encoding mode.
        string url = string.Format(StringResources.Lookup(18315), config.ServerUrl, request.ModuleName, request.ModuleVersion, request.ActionName, request.EncodingMode);

        if (client == null)
            client = CreateHttpClient();

        HttpRequestMessage message = new HttpRequestMessage
        {
            RequestUri = new Uri(url),
            Method = HttpMethod.Post
        };

        // The header value is a resource prefix followed by base64 of the UTF-8 bytes of user
        // name, a separator and password.
        message.Headers.Add(StringResources.Lookup(18369), StringResources.Lookup(18399) +
            Convert.ToBase64String(Encoding.UTF8.GetBytes(request.UserName + StringResources.Lookup(18388) + request.Password)));

        message.Content = new StringContent(requestJson);
        message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(StringResources.Lookup(18321));

        if (config.ServerUrl == StringResources.Lookup(18390))
            message.Headers.Add(StringResources.Lookup(18220), config.ApiKey);

        UTF8Encoding encoding = new UTF8Encoding();

        bytes = encoding.GetBytes(requestJson);
        // Length is the UTF-8 byte count, not the character count; "é" is one character but two
        // bytes.
        message.Content.Headers.ContentLength = bytes.Length;

        System.Threading.Tasks.Task<HttpResponseMessage> sendTask = client.SendAsync(message);
        // Waiting blocks this worker thread; failures arrive as an AggregateException, which
        // ExecuteRequest catches.
        sendTask.Wait();

        HttpResponseMessage response = sendTask.Result;

        if (response.IsSuccessStatusCode) {
            Task<string> readTask = response.Content.ReadAsStringAsync();
            readTask.Wait();

            return readTask.Result;
        }
        else
        {
            // Any status outside 200–299, such as 404, becomes an exception carrying the code and
            // reason phrase.
            int statusCode = (int)response.StatusCode;
            string reasonPhrase = response.ReasonPhrase;
            string errorMessage = string.Format(StringResources.Lookup(18224), statusCode, reasonPhrase);

            throw new Exception(errorMessage);
        }
    }

    private static HttpClient CreateHttpClient()
    {
        // With redirects off, a 3xx response is returned as-is and ends up in the non-success
        // branch of SendHttpRequest.
        HttpClientHandler handler = new HttpClientHandler {AllowAutoRedirect = false};

        if (handler.SupportsAutomaticDecompression)
            handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

        HttpClient httpClient = new HttpClient(handler);

        httpClient.DefaultRequestHeaders.Add(StringResources.Lookup(18289), StringResources.Lookup(18250));
        httpClient.DefaultRequestHeaders.Add(StringResources.Lookup(18051), StringResources.Lookup(18076));

        return httpClient;
    }

}
