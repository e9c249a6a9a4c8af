/*
 * Downloads the whole response body at a URI as a byte array.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MelteNex.XF.Interfaces;

class HttpDownloader : IDownloader
{
	public Task<byte[]> Download(Uri uri)
	{
		HttpClient httpClient = new HttpClient();

		return httpClient.GetByteArrayAsync(uri);
	}
}
