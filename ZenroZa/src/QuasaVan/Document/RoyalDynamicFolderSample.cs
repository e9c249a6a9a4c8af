/*
 * Describes one published Dynamic Folder script sample, loaded from JSON, and downloads both the
 * index of samples and each sample's content over HTTP. Every download uses a callback and a
 * BaseHttpDataLoader, which defaults to a new ManagedHttpDataLoader when none is passed. The
 * completion handler unsubscribes itself and disposes the loader, then always reports to the
 * caller through its finished callback. Samples from the index are sorted by CategoriesString,
 * then by Name.
 */
using System;
using System.Linq;
using System.Text;

using Newtonsoft.Json;

using CytaTro.Utils;

namespace QuasaVan.Document
{
    [JsonObject]
    public class RoyalDynamicFolderSample
    {
        /// <summary>
        /// Matches the root of the index JSON, which holds the samples under Scripts.
        /// </summary>
        [JsonObject]
        private class RoyalDynamicFolderSampleIndex
        {
            [JsonProperty]
            public RoyalDynamicFolderSample[] Scripts { get; set; }
        }

        private const string INDEX_URL = "https://toolbox.example/master/Dynamic%20Folder/index.json";

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string ContentURL { get; set; }

        [JsonProperty]
        public string[] Categories { get; set; }

        /// <summary>
        /// Joins the categories with " - ", so ["Network", "Hosts"] becomes "Network - Hosts". The
        /// ordering of published samples sorts on this value.
        /// </summary>
        public string CategoriesString =>
            string.Join(" - ", Categories);

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string ScriptInterpreter { get; set; }

        [JsonProperty]
        public string DynamicCredentialScriptInterpreter { get; set; }

        [JsonProperty]
        public string Notes { get; set; }

        public void DownloadContentAsync(Action<Exception, string> finished)
        {
            // Passing null makes the download create its own ManagedHttpDataLoader.
            DownloadContentAsync(finished, null);
        }

        public void DownloadContentAsync(Action<Exception, string> finished, BaseHttpDataLoader dataLoader)
        {
            DownloadSampleContentAsync(this, finished, dataLoader);
        }

        public static void GetPublishedSamplesAsync(Action<Exception, RoyalDynamicFolderSample[]> finished)
        {
            GetPublishedSamplesAsync(finished, null);
        }

        /// <summary>
        /// Points the loader at INDEX_URL, attaches a one-shot completion handler and starts the
        /// download. The result arrives only through finished.
        /// </summary>
        public static void GetPublishedSamplesAsync(Action<Exception, RoyalDynamicFolderSample[]> finished, BaseHttpDataLoader dataLoader)
        {
            if (dataLoader == null)
            {
                dataLoader = new ManagedHttpDataLoader();
            }

            dataLoader.Url = INDEX_URL;

            // The handler is declared as null first so that the lambda can refer to itself and
            // remove its own subscription.
            BaseHttpDataLoader.DownloadFinishedHandler downloadFinishedHandler = null;

            downloadFinishedHandler = new BaseHttpDataLoader.DownloadFinishedHandler((sender, cancelled, error, data) =>
            {
                RoyalDynamicFolderSample[] samples = new RoyalDynamicFolderSample[0];

                try
                {
                    // The handler is detached and the loader is disposed before the data is
                    // parsed, so this loader serves exactly one download.
                    dataLoader.DownloadFinished -= downloadFinishedHandler;
                    dataLoader?.Dispose(); dataLoader = null;

                    // When the download fails or is empty, samples stays the empty array created
                    // above.
                    if (error == null && data != null && data.Length > 0)
                    {
                        string dataStr = Encoding.UTF8.GetString(data);

                        if (!string.IsNullOrEmpty(dataStr))
                        {
                            RoyalDynamicFolderSampleIndex sampleIndex = JsonConvert.DeserializeObject<RoyalDynamicFolderSampleIndex>(dataStr);

                            // If the index has no Scripts, samples becomes null and the callback
                            // receives null. An exception during parsing or sorting instead leaves
                            // the empty array and reports that exception as error.
                            samples = sampleIndex.Scripts;
                            // For example, a sample in "A - B" named "Z" comes before one in "B"
                            // named "A", because categories are compared first.
                            samples = samples?.OrderBy(sample => sample.CategoriesString).ThenBy(sample => sample.Name).ToArray();
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    // Runs in finally, so finished is invoked exactly once per download whether or
                    // not parsing threw.
                    finished?.Invoke(error, samples);
                }
            });

            // The subscription is made before Download starts, so the handler is in place even if
            // the loader completes during the Download call.
            dataLoader.DownloadFinished += downloadFinishedHandler;
            dataLoader.Download();
        }

        public static void DownloadSampleContentAsync(RoyalDynamicFolderSample sample, Action<Exception, string> finished)
        {
            DownloadSampleContentAsync(sample, finished, null);
        }

        public static void DownloadSampleContentAsync(string sampleContentURL, Action<Exception, string> finished)
        {
            DownloadSampleContentAsync(sampleContentURL, finished, null);
        }

        public static void DownloadSampleContentAsync(RoyalDynamicFolderSample sample, Action<Exception, string> finished, BaseHttpDataLoader dataLoader)
        {
            // Downloads from the sample's ContentURL. A null sample throws here, before any loader
            // is created.
            DownloadSampleContentAsync(sample.ContentURL, finished, dataLoader);
        }

        /// <summary>
        /// Works the same way as GetPublishedSamplesAsync, but hands back the raw text decoded as
        /// UTF-8 instead of parsed samples.
        /// </summary>
        public static void DownloadSampleContentAsync(string sampleContentURL, Action<Exception, string> finished, BaseHttpDataLoader dataLoader)
        {
            if (dataLoader == null)
            {
                dataLoader = new ManagedHttpDataLoader();
            }

            dataLoader.Url = sampleContentURL;

            BaseHttpDataLoader.DownloadFinishedHandler downloadFinishedHandler = null;

            downloadFinishedHandler = new BaseHttpDataLoader.DownloadFinishedHandler((sender, cancelled, error, data) =>
            {
                // The caller receives an empty string, never null, when the download fails, is
                // empty or throws.
                string dataStr = string.Empty;

                try
                {
                    dataLoader.DownloadFinished -= downloadFinishedHandler;
                    dataLoader?.Dispose(); dataLoader = null;

                    if (error == null && data != null && data.Length > 0)
                    {
                        dataStr = Encoding.UTF8.GetString(data);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    // As with the index download, finished is called once from finally, with any
                    // caught exception passed as error.
                    finished?.Invoke(error, dataStr);
                }
            });

            dataLoader.DownloadFinished += downloadFinishedHandler;
            dataLoader.Download();
        }
    }
}
