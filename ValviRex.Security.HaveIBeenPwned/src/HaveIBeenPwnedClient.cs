/*
 * Counts how often a password appears in breach data by hashing it with SHA-1, sending only the
 * first five hex characters to the range endpoint, and searching the returned text for the
 * remaining 35.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ValviRex.Security.HaveIBeenPwned {
	public class HaveIBeenPwnedClient {

		private readonly string HIBP_RANGE_URL = "https://api.pwnedpasswords.com/range/";

		private readonly HttpClient httpClient;

		public HaveIBeenPwnedClient(HttpClient httpClient) {
			this.httpClient = httpClient;
		}

		public async Task<int> GetPasswordPwnedCount(string password) {
			string hash = GetHash(password);
			string prefix = hash.Substring(0, 5);
			string hashLeftover = hash.Substring(5, hash.Length - 5);

			string url = this.HIBP_RANGE_URL + prefix;
			string response = await this.httpClient.GetStringAsync(url);
			// A match is followed by a colon and digits that are accumulated into the count, e.g.
			// ":42" gives 42; no match returns 0.
			int pos = response.IndexOf(hashLeftover);
			if (pos >= 0) {
				pos = response.IndexOf(":", pos);
				int count = 0;
				while(++pos < response.Length && char.IsDigit(response[pos])) {
					count = count * 10 + response[pos] - '0';
                }
				return count;
			}
			return 0;
		}

		private static string GetHash(string password) {
			SHA1 sha1 = SHA1.Create();
			byte[] hashDecimal = sha1.ComputeHash(Encoding.UTF8.GetBytes(password));
			// Produces 40 uppercase hex digits without separators, e.g. "5B-AA" becomes "5BAA".
			return BitConverter.ToString(hashDecimal).Replace("-", string.Empty);
		}

	}
}
