using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Jint;
using Microsoft.DevTunnels.Ssh;
using Microsoft.DevTunnels.Ssh.Algorithms;
using Microsoft.DevTunnels.Ssh.Events;
using Microsoft.DevTunnels.Ssh.Tcp;
using Microsoft.DevTunnels.Ssh.Messages;
using MelteNex.XF;
using MelteNex.XF.Android;
using MelteNex.XF.Connections;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Resources;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Management;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views;
using Rg.Plugins.Popup.Services;
using TaltaBex;
using ValviRex.Security.HaveIBeenPwned;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XLabs.Ioc;
using Xunit;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class ConnectTests
    {
        readonly AppFixture app;

        public ConnectTests(AppFixture app)
        {
            this.app = app;
            Android.App.Application.Context.Resources.Configuration.HardKeyboardHidden = Android.Content.Res.HardKeyboardHidden.No;
            var container = Resolver.Resolve<IDependencyContainer>();
            container.Register<HaveIBeenPwnedClient>(new HaveIBeenPwnedClient(new HttpClient(new RangeHandler())));
            container.RegisterSingle<ILauncher, AppLauncher>();
        }

        sealed class RangeHandler : HttpMessageHandler
        {
            public int Requests;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Interlocked.Increment(ref Requests);
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("0018A45C4D1DEF81644B54AB7F969B88D65:1\r\n") });
            }
        }

        /// <summary>Serves one small page on loopback and keeps the paths asked for</summary>
        sealed class PageServer : IDisposable
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<string> Requests = new List<string>();

            public PageServer()
            {
                listener.Start();
                _ = Task.Run(async () =>
                {
                    while (true)
                    {
                        using TcpClient client = await listener.AcceptTcpClientAsync();
                        using var stream = client.GetStream();
                        string request = new StreamReader(stream).ReadLine();
                        lock (Requests)
                            Requests.Add(request);
                        byte[] body = Encoding.UTF8.GetBytes("<html><body>intranet</body></html>");
                        await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
                        await stream.WriteAsync(body);
                    }
                });
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public void Dispose() => listener.Stop();
        }

        /// <summary>An SSH gateway on loopback with password logon and port forwarding; keeps the logons and the ports forwarded to</summary>
        sealed class SshGateway : IDisposable
        {
            readonly SshServer server;
            public readonly List<string> Logons = new List<string>();
            public readonly List<uint> Forwarded = new List<uint>();

            public SshGateway()
            {
                var config = new SshSessionConfiguration();
                config.AddService(typeof(PortForwardingService));
                server = new SshServer(config, new TraceSource("gateway"));
                server.Credentials = new SshServerCredentials(SshAlgorithms.PublicKey.ECDsaSha2Nistp256.GenerateKeyPair());
                server.SessionAuthenticating += (sender, e) =>
                {
                    lock (Logons)
                        Logons.Add(e.Username + ":" + e.Password);
                    if (e.AuthenticationType == SshAuthenticationType.ClientPassword && e.Username == "gw-user" && e.Password == "gw-pass")
                        e.AuthenticationTask = Task.FromResult(new ClaimsPrincipal());
                };
                server.SessionOpened += (sender, session) => session.ChannelOpening += (s, e) =>
                {
                    if (e.Request is PortForwardChannelOpenMessage forward)
                        lock (Forwarded)
                            Forwarded.Add(forward.Port);
                };
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _ = server.AcceptSessionsAsync(Port, IPAddress.Loopback);
            }

            public int Port { get; }

            public void Dispose() => server.Dispose();
        }

        /// <summary>Sends every request, loopback ones too, through a SOCKS proxy</summary>
        sealed class Socks : IWebProxy
        {
            readonly Uri proxy;

            public Socks(int port) => proxy = new Uri("socks5://127.0.0.1:" + port);

            public ICredentials Credentials { get; set; }

            public Uri GetProxy(Uri destination) => proxy;

            public bool IsBypassed(Uri host) => false;
        }

        static NavigationPage Detail => (NavigationPage)App.CurrentMasterDetailPage.Detail;

        static string Document(string name, int webPort) =>
            "{ \"Name\": \"" + name + "\", \"Objects\": [" +
            "{ \"Type\": \"Credential\", \"Name\": \"Admin\", \"ExternalName\": \"cred-admin\", \"Username\": \"CORP\\\\admin\", \"Password\": \"s3cret\" }," +
            "{ \"Type\": \"Credential\", \"Name\": \"Portal\", \"ExternalName\": \"cred-portal\", \"Username\": \"web-user\", \"Password\": \"web-pass\", \"URI\": \"http://127.0.0.1:" + webPort + "/portal\" }," +
            "{ \"Type\": \"DraroTec\", \"Name\": \"Endpoint\", \"ExternalName\": \"endpoint\", \"ComputerName\": \"127.0.0.1\", \"CredentialID\": \"cred-admin\" }," +
            "{ \"Type\": \"RemoteDesktopConnection\", \"Name\": \"DC01\", \"ComputerName\": \"dc01.example\", \"CredentialID\": \"cred-admin\" }," +
            "{ \"Type\": \"VNCConnection\", \"Name\": \"Screen\", \"ComputerName\": \"vnc.example\", \"CredentialID\": \"cred-admin\" }," +
            "{ \"Type\": \"TerminalConnection\", \"Name\": \"Linux\", \"ComputerName\": \"linux.example\", \"CredentialID\": \"cred-admin\" }," +
            "{ \"Type\": \"WindowsServicesConnection\", \"Name\": \"Services\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"WindowsEventsConnection\", \"Name\": \"Events\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"WindowsProcessesConnection\", \"Name\": \"Processes\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"TerminalServicesConnection\", \"Name\": \"Sessions\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"HyperVConnection\", \"Name\": \"HyperV\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"VMwareConnection\", \"Name\": \"VMware\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"PowerShellConnection\", \"Name\": \"Shell\", \"ComputerName\": \"srv.example\", \"ManagementEndpointID\": \"endpoint\" }," +
            "{ \"Type\": \"WebConnection\", \"Name\": \"Intranet\", \"URI\": \"http://127.0.0.1:" + webPort + "/home?u=$Username$\", \"CredentialID\": \"cred-portal\", \"AutoFillDelay\": 100," +
            "  \"AutoFillMapping\": [ { \"Selector\": \"#user\", \"Action\": \"Fill\", \"ReplacementValue\": \"$EffectiveUsername$\" }," +
            "                        { \"Selector\": \"#pass\", \"Action\": \"Fill\", \"ReplacementValue\": \"$EffectivePassword$\" }," +
            "                        { \"Selector\": \"#login\", \"Action\": \"Click\" } ] } ] }";

        DallaRex Open(string name, string json)
        {
            string path = Path.Combine(app.DataFolder, name + ".json");
            File.WriteAllText(path, json);
            app.OpenWith(path);
            return Resolver.Resolve<RoyalStore>().DallaRexs.First(d => d.Name == name);
        }

        static T Find<T>(DallaRex doc, string name) where T : RoyalBase => doc.GetChildren(true).OfType<T>().First(o => o.Name == name);

        static async Task<PropertiesViewModel> Properties(RoyalBase model)
        {
            await new NavigationViewModel().DisplayRoyalBaseDetails(model);
            return (PropertiesViewModel)Detail.CurrentPage.BindingContext;
        }

        static async Task<T> WaitFor<T>(Func<T> probe, Task running = null) where T : class
        {
            for (int i = 0; i < 900; i++)
            {
                T found = probe();
                if (found != null)
                    return found;
                if (running?.IsFaulted == true)
                    await running;
                await Task.Delay(100);
            }
            throw new TimeoutException(typeof(T).Name);
        }

        /// <summary>Presses the connect button and answers the copy-password popup the launch may show</summary>
        static async Task ConnectAnsweringPopups(PropertiesViewModel properties)
        {
            Task connect = properties.Connect(properties.Model, null);
            while (await Task.WhenAny(connect, Task.Delay(100)) != connect)
            {
                if (PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext is TwoQuestionsViewModel question)
                {
                    question.Answer2 = true;
                    question.OKCommand.Execute(null);
                }
            }
            await connect;
        }

        [Fact]
        public async Task RemoteDesktopVncAndSshReachTheLauncherWithHostAndUser()
        {
            DallaRex doc = Open("LaunchDoc", Document("LaunchDoc", 9));

            PropertiesViewModel rdp = await Properties(Find<RoyalConnection>(doc, "DC01"));
            Assert.True(rdp.StartCommand.CanExecute(null));
            await ConnectAnsweringPopups(rdp);
            string rdpFile = File.ReadAllText(Xamarin.Essentials.Launcher.LastOpenedUri.LocalPath);
            Assert.EndsWith("-MS RDP Connection.rtsz", Xamarin.Essentials.Launcher.LastOpenedUri.LocalPath);
            Assert.Contains("full address:s:dc01.example", rdpFile);
            Assert.Contains("username:s:CORP\\admin", rdpFile);

            await ConnectAnsweringPopups(await Properties(Find<RoyalConnection>(doc, "Screen")));
            string vncFile = File.ReadAllText(Xamarin.Essentials.Launcher.LastOpenedUri.LocalPath);
            Assert.Contains("Host=vnc.example", vncFile);
            Assert.Contains("Username=CORP\\admin", vncFile);

            await ConnectAnsweringPopups(await Properties(Find<RoyalConnection>(doc, "Linux")));
            Assert.Equal("ssh", Xamarin.Essentials.Launcher.LastOpenedUri.Scheme);
            Assert.Equal("linux.example", Xamarin.Essentials.Launcher.LastOpenedUri.Host);
            Assert.Contains("admin", Xamarin.Essentials.Launcher.LastOpenedUri.UserInfo);
        }

        [Fact]
        public async Task ManagementConnectionsPushTheirPages()
        {
            DallaRex doc = Open("ManageDoc", Document("ManageDoc", 9));
            var expected = new Dictionary<string, Type>
            {
                { "Services", typeof(WindowsServicesViewModel) },
                { "Events", typeof(WindowsEventsViewModel) },
                { "Processes", typeof(WindowsProcessesViewModel) },
                { "Sessions", typeof(TerminalServicesViewModel) },
                { "HyperV", typeof(HyperVConnectionViewModel) },
                { "VMware", typeof(VMwareConnectionViewModel) },
                { "Shell", typeof(PowerShellConnectionGridViewModel) },
            };
            foreach (var pair in expected)
            {
                List<AlertArguments> alerts = app.ClearedAlerts();
                PropertiesViewModel properties = await Properties(Find<RoyalConnection>(doc, pair.Key));
                Assert.True(properties.StartCommand.CanExecute(null), pair.Key);
                await properties.Connect(properties.Model, null);
                Assert.IsType(pair.Value, Detail.CurrentPage.BindingContext);
                var page = (ViewModel)Detail.CurrentPage.BindingContext;
                if (pair.Key is "HyperV" or "Shell")
                    await WaitFor(() => page.IsBusy ? null : page);
                else
                {
                    AlertArguments failed = await WaitFor(() => { lock (alerts) return alerts.FirstOrDefault(); });
                    Assert.StartsWith("Connection failed!", failed.Title);
                    Assert.Equal("Unable to connect to the management endpoint", failed.Message);
                }
            }
        }
   
        [Fact]
        public async Task CredentialWithAUrlAndWebConnectionLoadTheirPage()
        {
            using var server = new PageServer();
            DallaRex doc = Open("WebDoc", Document("WebDoc", server.Port));
            Assert.False((await Properties(Find<RoyalCredential>(doc, "Admin"))).StartCommand.CanExecute(null));

            foreach (string name in new[] { "Intranet", "Portal" })
            {
                PropertiesViewModel properties = await Properties(Find<RoyalBase>(doc, name));
                Assert.True(properties.StartCommand.CanExecute(null));
                Task connect = properties.Connect(properties.Model, null);
                WebConnectionViewModel web = await WaitFor(() => Detail.CurrentPage.BindingContext is WebConnectionViewModel w && w.ActualState == ConnectionState.Connect ? w : null, connect);
                Assert.IsType<WebConnectionPage>(Detail.CurrentPage);
                Assert.Contains("intranet", await new HttpClient().GetStringAsync(web.ConnectionUrl));
                await Detail.PopAsync();
                await connect;
                Assert.Equal(ConnectionState.Disconnect, web.ActualState);
            }
            Assert.Equal(new[] { "GET /home?u=web-user HTTP/1.1", "GET /portal HTTP/1.1" }, server.Requests);
        }

        public sealed class Bridge
        {
            public readonly List<string> Results = new List<string>();

            public void AutoFillResultReceived(string json) => Results.Add(json);
        }

        [Fact]
        public async Task AutoFillScriptFillsTheMappedFieldsClicksAndReportsSuccess()
        {
            DallaRex doc = Open("FillDoc", Document("FillDoc", 9));
            var connection = Find<RoyalWebConnection>(doc, "Intranet");
            var web = new WebConnectionViewModel(connection, await connection.ShowCredentialPinDialog());
            var bridge = new Bridge();
            var engine = new Engine().SetValue("Android", bridge);
            engine.Execute("var fields = { '#user': { value: '' }, '#pass': { value: '' }, '#login': { click: function () { this.clicked = true; } } };" +
                "var document = { querySelector: function (selector) { return fields[selector] || null; } };" +
                "function setTimeout(run) { run(); }");
            engine.Execute(web.GetAutoFillContentScript());
            Assert.Equal("web-user", engine.Evaluate("fields['#user'].value").AsString());
            Assert.Equal("web-pass", engine.Evaluate("fields['#pass'].value").AsString());
            Assert.True(engine.Evaluate("fields['#login'].clicked").AsBoolean());
            Assert.True(web.WasAutoFillSuccessful(bridge.Results.Single()));
        }
   
        [Fact]
        public void GatewayAndEndpointCredentialsAreReadAsTheImporterWritesThem()
        {
            DallaRex doc = Open("GatewayDoc", "{ \"Name\": \"GatewayDoc\", \"Objects\": [" +
                "{ \"Type\": \"Credential\", \"Name\": \"GatewayLogon\", \"ExternalName\": \"cred-gw\", \"Username\": \"gw-user\", \"Password\": \"gw-pass\" }," +
                "{ \"Type\": \"SecureGateway\", \"Name\": \"ById\", \"ComputerName\": \"127.0.0.1\", \"CredentialID\": \"cred-gw\" }," +
                "{ \"Type\": \"SecureGateway\", \"Name\": \"Direct\", \"ComputerName\": \"127.0.0.1\", \"Username\": \"direct\", \"Password\": \"pw\" }," +
                "{ \"Type\": \"DraroTec\", \"Name\": \"Endpoint\", \"ComputerName\": \"127.0.0.1\", \"CredentialName\": \"GatewayLogon\" } ] }");
            Assert.Equal("gw-user", Find<RoyalGatewayBase>(doc, "ById").GetEffectiveCredential().Username);
            Assert.Equal("pw", Find<RoyalGatewayBase>(doc, "Direct").GetEffectiveCredential().Password);
            Assert.Equal("gw-user", Find<RoyalGatewayBase>(doc, "Endpoint").GetEffectiveCredential().Username);
        }

        [Fact]
        public async Task WebConnectionThroughAnSshGatewayLogsOnWithTheGatewayCredentialAndAnUntrustedHostKeyIsRefused()
        {
            using var page = new PageServer();
            using var ssh = new SshGateway();
            DallaRex doc = Open("TunnelDoc", "{ \"Name\": \"TunnelDoc\", \"Objects\": [" +
                "{ \"Type\": \"Credential\", \"Name\": \"GatewayLogon\", \"ExternalName\": \"cred-gw\", \"Username\": \"gw-user\", \"Password\": \"gw-pass\" }," +
                "{ \"Type\": \"SecureGateway\", \"Name\": \"Gateway\", \"ExternalName\": \"gw\", \"ComputerName\": \"127.0.0.1\", \"Port\": " + ssh.Port + ", \"CredentialID\": \"cred-gw\" }," +
                "{ \"Type\": \"WebConnection\", \"Name\": \"Behind\", \"URI\": \"http://127.0.0.1:" + page.Port + "/behind\", \"SecureGatewayID\": \"gw\", \"SecureGatewayUsage\": \"Always\" } ] }");
            List<AlertArguments> alerts = app.ClearedAlerts();

            PropertiesViewModel properties = await Properties(Find<RoyalBase>(doc, "Behind"));
            Task connect = Task.Run(() => properties.Connect(properties.Model, null));
            int answered = 0;
            WebConnectionViewModel web = await WaitFor(() =>
            {
                lock (alerts)
                    while (answered < alerts.Count)
                        alerts[answered++].SetResult(true);
                return Detail.CurrentPage.BindingContext is WebConnectionViewModel w && w.ActualState == ConnectionState.Connect ? w : null;
            }, connect);
            string trust = Strings.SecureGateway_TrustThisFingerprint, cannotSave = Strings.SecureGateway_CannotSaveFingerprintAsDocIsLocked;
            Assert.Equal(new[] { trust, cannotSave, trust, cannotSave }, alerts.Select(alert => alert.Message));
            Assert.Contains("intranet", await new HttpClient(new SocketsHttpHandler { Proxy = new Socks(web.ProxyPort) }).GetStringAsync(web.ConnectionUrl));
            Assert.Equal(new[] { "GET /behind HTTP/1.1" }, page.Requests);
            Assert.Equal(new[] { (uint)page.Port }, ssh.Forwarded);
            Assert.Equal(new[] { "gw-user:gw-pass", "gw-user:gw-pass" }, ssh.Logons.Where(logon => logon.EndsWith(":gw-pass")));
            await Detail.PopAsync();
            await connect.WaitAsync(TimeSpan.FromSeconds(60));

            Find<RoyalGatewayBase>(doc, "Gateway").SecureGatewayFingerprint = "00:11:22:33:44:55:66:77:88:99:aa:bb:cc:dd:ee:ff";
            alerts = app.ClearedAlerts();
            int logons = ssh.Logons.Count;
            properties = await Properties(Find<RoyalBase>(doc, "Behind"));
            connect = Task.Run(() => properties.Connect(properties.Model, null));
            AlertArguments question = await WaitFor(() => { lock (alerts) return alerts.FirstOrDefault(); }, connect);
            Assert.Equal(trust, question.Message);
            question.SetResult(false);
            await connect.WaitAsync(TimeSpan.FromSeconds(60));
            Assert.Single(alerts);
            web = (WebConnectionViewModel)Detail.CurrentPage.BindingContext;
            Assert.Equal(ConnectionState.Failed, web.ActualState);
            Assert.Equal(logons, ssh.Logons.Count);
            Assert.Single(page.Requests);
            await Detail.PopAsync();
        }
    }
}
