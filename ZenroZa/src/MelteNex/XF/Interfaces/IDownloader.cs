using System;
using System.Threading.Tasks;  

namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// Returns the whole file as one byte array, so the full download is held in memory.
    /// </summary>
    public interface IDownloader
    {
        /// <summary>
        /// Downloads a file from the specified URI    
        /// </summary>
        /// <param name="url">File URI</param>
        /// <returns><![CDATA[Task<byte[]>]]></returns>
        Task<byte[]> Download(Uri url);
    }
}
