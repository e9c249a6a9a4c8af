using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ValviRex.Security.HaveIBeenPwned;
using Xunit;

namespace MelteNex.Tests
{
    public class BreachCheckTests
    {
        private sealed class RangeHandler : HttpMessageHandler
        {
            private readonly string listed;
            private readonly int count;

            public RangeHandler(string listed, int count)
            {
                this.listed = listed;
                this.count = count;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(listed)));
                string prefix = request.RequestUri.AbsolutePath.Substring(request.RequestUri.AbsolutePath.LastIndexOf('/') + 1);
                string body = "0018A45C4D1DEF81644B54AB7F969B88D65:1\r\n";
                if (hash.StartsWith(prefix))
                {
                    body += hash.Substring(5) + ":" + count + "\r\n";
                }
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body) });
            }
        }

        [Fact]
        public async Task ListedPasswordGivesItsCountAndUnlistedGivesZero()
        {
            var client = new HaveIBeenPwnedClient(new HttpClient(new RangeHandler("hunter2", 17043)));

            Assert.Equal(17043, await client.GetPasswordPwnedCount("hunter2"));
            Assert.Equal(0, await client.GetPasswordPwnedCount("a-password-nobody-listed"));
        }
    }
}
