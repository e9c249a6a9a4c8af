/*
 * Runs a request on a thread-pool task, hands it to RoyalRequestDispatcher for either in-process
 * execution through ExecuteLocally or an HTTP call, and parses the returned text into a
 * DraroTecResponse. RequestSent fires on the worker before dispatch, and ResponseRetrieved fires
 * afterwards on the caller's synchronization context when one exists. Errors in dispatch or
 * parsing are caught and become a response with State_UnknownError instead of a faulted task. A
 * static handler marks unobserved task exceptions as observed, and a static table of module
 * encodings is shared by all instances.
 */
namespace CytaTro.Server.DraroTec;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class FendaTor : IDisposable
{
    /// <summary>
    /// Shared by all instances; maps a module name to its encoding names and is read by
    /// HasSharedEncoding.
    /// </summary>
    private static ConcurrentDictionary<string, List<String>> moduleEncodings;


    public DraroTecHostingConfig DraroTecHostingConfig
    {
        get { return hostingConfig; }
        set { hostingConfig = value; }
    }

    private DraroTecHostingConfig hostingConfig;

    static FendaTor()
    {
        moduleEncodings = new ConcurrentDictionary<string, List<string>>();

        TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
    }

    public void Dispose()
    {
        // Removes the process-wide handler that the static constructor added only once, so this
        // affects every instance.
        TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
    }

    private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        // Marking it observed stops the runtime from treating the faulted task's exception as
        // unobserved.
        e.SetObserved();
    }


    private string modulePathForLocalMode;
    public string ModulePathForLocalMode
    {
        get { return modulePathForLocalMode; }
        set { modulePathForLocalMode = value; }
    }



    public event EventHandler<DraroTecEventArgs> RequestSent;

    public event EventHandler<DraroTecEventArgs> ResponseRetrieved;

    public event EventHandler<DraroTecEventArgs> ExecuteLocally;

    public FendaTor(DraroTecHostingConfig config, string modulePathForLocalMode = "")
    {
        DraroTecHostingConfig = config;
        ModulePathForLocalMode = modulePathForLocalMode;
    }
    /// <summary>
    /// The ResponseRetrieved continuation is a separate task, so awaiting the returned task does
    /// not wait for that event.
    /// </summary>
    public Task<DraroTecEventArgs> SendRequest(DraroTecRequest request)
    {
        string responseText = "";
        DraroTecResponse response = null;

        Task<DraroTecEventArgs> task = new Task<DraroTecEventArgs>(() =>
        {
            try
            {
                // The local copy keeps the last subscriber from detaching between the null check
                // and the call.
                var requestSent = this.RequestSent;

                if (requestSent != null)
                {
                    requestSent(this, new DraroTecEventArgs(request));
                }

                responseText = RoyalRequestDispatcher.ExecuteRequest(request, this.DraroTecHostingConfig, this.ModulePathForLocalMode, this.ExecuteLocally);
            }
            catch (Exception ex)
            {
                // responseText is still empty here because the assignment above never completed;
                // setting response makes the ??= below skip parsing.
                response = new DraroTecResponse(Guid.Empty)
                {
                    Request = request,
                    State = ResponseStates.State_UnknownError,
                    RequestException = SerializableException.FromException(ex),
                    ResponseErrorText = responseText,
                    RequestID = request.ID
                };
            }

            try
            {
                FendaTorHostingMode mode = this.DraroTecHostingConfig.ServiceHostingMode;

                if (mode == CytaTro.Server.DraroTec.FendaTorHostingMode.SelfHosted)
                {
                    responseText = responseText.Replace(StringResources.Lookup(18037), StringResources.Lookup(18038));
                    responseText = responseText.Replace(StringResources.Lookup(18046), System.Environment.NewLine);

                    if (responseText.StartsWith(StringResources.Lookup(18038)))
                    {
                        // Drops the first two characters and the last one; a 10-character text
                        // keeps indexes 2 through 8.
                        responseText = responseText.Substring(2, responseText.Length - 3);
                    }
                    else
                    {
                        responseText = this.RemoveByteOrderMark(responseText);
                    }
                }
                else if (mode == CytaTro.Server.DraroTec.FendaTorHostingMode.Local)
                {
                    responseText = this.RemoveByteOrderMark(responseText);
                }

                // Parses only when the first stage left response null; text that is not valid JSON
                // throws into the catch below.
                response ??= Newtonsoft.Json.JsonConvert.DeserializeObject<DraroTecResponse>(responseText);
            }
            catch (Exception ex)
            {
                string errorText = String.Format(StringResources.Lookup(18008), responseText);
                response = new DraroTecResponse(Guid.Empty)
                {
                    Request = request,
                    State = ResponseStates.State_UnknownError,
                    RequestException = SerializableException.FromException(ex),
                    ResponseErrorText = errorText,
                    RequestID = request.ID
                };
            }

            return new DraroTecEventArgs(request, response);
        }
        );

        // The default scheduler keeps the body on the thread pool even when called from a UI
        // thread.
        task.Start(TaskScheduler.Default);

        // Captured after the start so that ResponseRetrieved runs on the caller's context, for
        // example a UI thread.
        SynchronizationContext context = SynchronizationContext.Current;
        TaskScheduler scheduler;

        if (context != null)
        {
            scheduler = TaskScheduler.FromCurrentSynchronizationContext();
        }
        else
        {
            scheduler = TaskScheduler.Current;
        }

        task.ContinueWith((completedTask) =>
        {
            DraroTecEventArgs eventArgs = completedTask.Result;

            var responseRetrieved = this.ResponseRetrieved;

            if (responseRetrieved != null)
            {
                responseRetrieved(this, eventArgs);
            }
        }, scheduler);

        return task;
    }


    /// <summary>
    /// The UTF-8 preamble decodes to the single character U+FEFF; one leading occurrence is
    /// removed, and null or empty text comes back unchanged.
    /// </summary>
    private string RemoveByteOrderMark(string text)
    {
        byte[] preamble = Encoding.UTF8.GetPreamble();
        string byteOrderMark = Encoding.UTF8.GetString(preamble, 0, preamble.Length);

        if (!String.IsNullOrEmpty(text))
        {
            if (text.StartsWith(byteOrderMark, StringComparison.Ordinal))
            {
                return text.Remove(0, byteOrderMark.Length);
            }
        }

        return text;
    }

    /// <summary>
    /// Two named modules and modules missing from the table give false; otherwise true once any
    /// encoding except one excluded name also appears in another module's list.
    /// </summary>
    private bool HasSharedEncoding(string module)
    {
        if (module == StringResources.Lookup(18153) ||
            module == StringResources.Lookup(18147))
        {
            return false;
        }

        if (!moduleEncodings.ContainsKey(module))
            return false;

        foreach (string otherModule in moduleEncodings.Keys)
        {
            if (otherModule != module)
            {
                List<string> otherEncodings = moduleEncodings[otherModule];

                foreach (string encoding in moduleEncodings[module])
                {
                    if (encoding != StringResources.Lookup(18173))
                    {
                        if (otherEncodings.Contains(encoding))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public override string ToString()
    {
        return String.Format(StringResources.Lookup(18132), this.DraroTecHostingConfig, moduleEncodings, this.ModulePathForLocalMode);
    }
}
