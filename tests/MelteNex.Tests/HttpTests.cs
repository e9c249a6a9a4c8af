using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using CytaTro.UpdateHandling;
using CytaTro.Utils;
using Xunit;

namespace MelteNex.Tests
{
    /// <summary>
    /// HttpListener on 127.0.0.1 with a free port; each request is handled on its own task.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();
        private readonly Func<HttpListenerContext, CancellationToken, Task> handler;

        public string BaseUrl { get; }

        public LoopbackServer(Func<HttpListenerContext, CancellationToken, Task> handler)
        {
            this.handler = handler;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            _ = Task.Run(AcceptLoop);
        }

        private async Task AcceptLoop()
        {
            while (!stopping.IsCancellationRequested)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                _ = Task.Run(async () =>
                {
                    try { await handler(context, stopping.Token); }
                    catch { }
                    finally { try { context.Response.Close(); } catch { } }
                });
            }
        }

        public static async Task Reply(HttpListenerContext context, byte[] body, int status = 200)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            await context.Response.OutputStream.WriteAsync(body);
        }

        public static Task Reply(HttpListenerContext context, string body, int status = 200) =>
            Reply(context, Encoding.UTF8.GetBytes(body), status);

        public void Dispose()
        {
            stopping.Cancel();
            listener.Close();
        }
    }

    public class HttpTests
    {
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(15);

        private static Task<(bool Cancelled, Exception Error, byte[] Data)> NextFinish(BaseHttpDataLoader loader)
        {
            var tcs = new TaskCompletionSource<(bool, Exception, byte[])>(TaskCreationOptions.RunContinuationsAsynchronously);
            BaseHttpDataLoader.DownloadFinishedHandler once = null;
            once = (sender, cancelled, error, data) =>
            {
                loader.DownloadFinished -= once;
                tcs.TrySetResult((cancelled, error, data));
            };
            loader.DownloadFinished += once;
            return tcs.Task.WaitAsync(Bound);
        }

        [Fact]
        public async Task LoaderDownloadDeliversServedBytes()
        {
            byte[] payload = new byte[70000];
            new Random(7).NextBytes(payload);
            using var server = new LoopbackServer((c, _) => LoopbackServer.Reply(c, payload));
            using var loader = new ManagedHttpDataLoader(server.BaseUrl + "file.bin");

            var finished = NextFinish(loader);
            loader.Download();
            var result = await finished;

            Assert.Null(result.Error);
            Assert.False(result.Cancelled);
            Assert.Equal(payload, result.Data);
        }

        [Fact]
        public async Task LoaderPostSendsFormValuesTheServerSees()
        {
            string method = null;
            NameValueCollection form = null;
            using var server = new LoopbackServer(async (c, _) =>
            {
                method = c.Request.HttpMethod;
                using var reader = new StreamReader(c.Request.InputStream);
                form = HttpUtility.ParseQueryString(await reader.ReadToEndAsync());
                await LoopbackServer.Reply(c, "stored");
            });
            using var loader = new ManagedHttpDataLoader(server.BaseUrl + "submit");

            var finished = NextFinish(loader);
            loader.Post(new Dictionary<string, string> { ["user"] = "alice", ["note"] = "a b&c=d ü" });
            var result = await finished;

            Assert.Null(result.Error);
            Assert.Equal("stored", Encoding.UTF8.GetString(result.Data));
            Assert.Equal("POST", method);
            Assert.Equal("alice", form["user"]);
            Assert.Equal("a b&c=d ü", form["note"]);
        }

        [Fact]
        public async Task LoaderTimeoutGivesTimeoutExceptionAndNextRequestSucceeds()
        {
            using var server = new LoopbackServer(async (c, stop) =>
            {
                if (c.Request.Url.AbsolutePath == "/slow")
                {
                    await Task.Delay(TimeSpan.FromSeconds(10), stop);
                }
                else if (c.Request.Url.AbsolutePath == "/wait")
                {
                    await Task.Delay(TimeSpan.FromSeconds(1), stop);
                }
                await LoopbackServer.Reply(c, "fast");
            });
            using var loader = new ManagedHttpDataLoader(server.BaseUrl + "slow") { TimeoutInMilliseconds = 500 };

            var first = NextFinish(loader);
            loader.Download();
            Assert.IsType<TimeoutException>((await first).Error);

            loader.Url = server.BaseUrl + "fast";
            var second = NextFinish(loader);
            loader.Download();
            var result = await second;

            Assert.Null(result.Error);
            Assert.Equal("fast", Encoding.UTF8.GetString(result.Data));

            // The fast request's 500 ms timer must not cancel a longer request started after it.
            loader.TimeoutInMilliseconds = 5000;
            loader.Url = server.BaseUrl + "wait";
            var third = NextFinish(loader);
            loader.Download();
            Assert.Null((await third).Error);
        }

        private static string Feed(int major, int minor, int build, int revision, string host = "https://example.invalid/") =>
            $"<?xml version=\"1.0\" encoding=\"utf-8\"?><VelneVia><DownloadUrl>{host}setup-{major}.{minor}.exe</DownloadUrl>" +
            $"<ReleaseNotes>notes {major}.{minor}</ReleaseNotes><Major>{major}</Major><Minor>{minor}</Minor>" +
            $"<Build>{build}</Build><MinorRevision>{revision}</MinorRevision></VelneVia>";

        [Theory]
        [InlineData("5.2.500.0", null, 0L, "5.2.500.0")]
        [InlineData("5.1.500.0", null, 0L, null)]
        [InlineData("5.1.500.0", "6.0.0.0", 0L, "6.0.0.0")]
        [InlineData("5.2.500.0", null, 50250000L, null)]
        public async Task UpdateCheckReportsNewestOnlineVersionOrNone(string currentFeed, string nextFeed, long skip, string expected)
        {
            var served = new Dictionary<string, string> { ["/v5.xml"] = currentFeed, ["/v6.xml"] = nextFeed };
            var queries = new List<string>();
            using var server = new LoopbackServer((c, _) =>
            {
                lock (queries) { queries.Add(c.Request.Url.Query); }
                if (!served.TryGetValue(c.Request.Url.AbsolutePath, out string version) || version == null)
                {
                    return LoopbackServer.Reply(c, "missing", 404);
                }
                var v = Version.Parse(version);
                return LoopbackServer.Reply(c, Feed(v.Major, v.Minor, v.Build, v.Revision));
            });
            var manager = new UpdateManager(new Version(5, 1, 500, 0), server.BaseUrl + "v{0}.xml", server.BaseUrl + "beta{0}.xml");
            var outcome = new TaskCompletionSource<(bool Available, UpdateEventArgs Args)>(TaskCreationOptions.RunContinuationsAsynchronously);
            manager.UpdateAvailable += (s, e) => outcome.TrySetResult((true, e));
            manager.UpdateNotAvailable += (s, e) => outcome.TrySetResult((false, e));

            manager.CheckForUpdate(isManualCheck: true, includeBetaVersion: false, versionToSkip: skip);
            var (available, args) = await outcome.Task.WaitAsync(Bound);

            Assert.Equal(expected != null, available);
            if (expected != null)
            {
                VelneVia info = args.VersionInfo;
                Assert.Equal(expected, new Version(info.Major, info.Minor, info.Build, info.MinorRevision).ToString());
                Assert.Equal($"https://example.invalid/setup-{info.Major}.{info.Minor}.exe", info.DownloadUrl);
                Assert.Equal($"notes {info.Major}.{info.Minor}", info.ReleaseNotes);
            }
            else
            {
                Assert.True(args.IsManualCheck);
            }
            Assert.Equal(2, queries.Count);
            Assert.All(queries, q => Assert.StartsWith("?r=", q));
        }

        [Fact]
        public async Task UpdateDownloadWritesTheServedSetupFile()
        {
            byte[] setup = Encoding.UTF8.GetBytes("setup-5.2");
            string host = null;
            using var server = new LoopbackServer((c, _) => c.Request.Url.AbsolutePath switch
            {
                "/v5.xml" => LoopbackServer.Reply(c, Feed(5, 2, 500, 0, host)),
                "/setup-5.2.exe" => LoopbackServer.Reply(c, setup),
                _ => LoopbackServer.Reply(c, "missing", 404),
            });
            host = server.BaseUrl;
            var manager = new UpdateManager(new Version(5, 1, 500, 0), server.BaseUrl + "v{0}.xml", server.BaseUrl + "beta{0}.xml");
            var available = new TaskCompletionSource<VelneVia>(TaskCreationOptions.RunContinuationsAsynchronously);
            var downloaded = new TaskCompletionSource<UpdateEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            manager.UpdateAvailable += (s, e) => available.TrySetResult(e.VersionInfo);
            manager.UpdateDownloadCompleted += (s, e) => downloaded.TrySetResult(e);
            manager.UpdateDownloadFinished += (s, e) => downloaded.TrySetException(e.VersionInfo.LastException ?? new Exception("finished without a file"));

            manager.CheckForUpdate(isManualCheck: true, includeBetaVersion: false, versionToSkip: 0);
            manager.StartUpdateDownload(await available.Task.WaitAsync(Bound));
            await downloaded.Task.WaitAsync(Bound);

            Assert.Equal(setup, File.ReadAllBytes(manager.DownloadFileLocation));
            File.Delete(manager.DownloadFileLocation);
        }

        [Fact]
        public async Task HttpDownloaderReturnsServedBytesAndFaultsOnErrorStatus()
        {
            byte[] payload = Encoding.UTF8.GetBytes("release-notes-\u00e4\u00f6");
            using var server = new LoopbackServer((c, _) => c.Request.Url.AbsolutePath == "/notes.txt"
                ? LoopbackServer.Reply(c, payload)
                : LoopbackServer.Reply(c, "missing", 404));

            Assert.Equal(payload, await new HttpDownloader().Download(new Uri(server.BaseUrl + "notes.txt")).WaitAsync(Bound));
            await Assert.ThrowsAsync<HttpRequestException>(() => new HttpDownloader().Download(new Uri(server.BaseUrl + "gone")).WaitAsync(Bound));
        }
    }
}
