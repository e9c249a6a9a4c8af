/*
 * Downloads an XML version description, reads it into an instance of this class, and decides from
 * its four version numbers whether a newer release is available. GetOnlineVersionInfo takes a
 * configured instance (URL, proxy, beta flag, skipped version) and returns a new one filled from
 * the server. IsNewVersionOnline then checks that result: recorded HTTP errors or the skipped
 * version mean no update, and otherwise it compares against the running version. The other helpers
 * format version numbers as compact digit strings or dotted text, and decide from its first digit
 * whether a build is a beta.
 */
using System;
using System.IO;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CytaTro.Utils;

namespace CytaTro.UpdateHandling
{
	public class VelneVia
	{
        public string DownloadUrl = string.Empty;
        public string ReleaseNotes = string.Empty;

        /// <summary>
        /// XmlIgnore fields are never read from the downloaded XML, so they are copied over after
        /// deserialization.
        /// </summary>
        [XmlIgnore] public string VersionInfoDownloadUrl = string.Empty;

        public int Major;
        public int Minor;
        public int Build;
        public int MinorRevision;
        
        [XmlIgnore] public bool ManualCheck;
        [XmlIgnore] public bool IsBetaVersion;
        /// <summary>
        /// Compared with the compact number from GetAvailableVersionString, e.g. 2051307 for
        /// version 2.5.13.7.
        /// </summary>
        [XmlIgnore] public long VersionToSkip;

        [XmlIgnore] public Exception LastException;
        [XmlIgnore] public WebProxy WebProxyConfiguration;

		public static VelneVia GetOnlineVersionInfo(VelneVia versionInfo)
		{
			VelneVia onlineVersionInfo = new VelneVia();

			try
			{
				using (WebClient webClient = new WebClient())
				{
                    if (versionInfo.WebProxyConfiguration != null)
                        webClient.Proxy = versionInfo.WebProxyConfiguration;

                    webClient.Headers.Add("Cache-Control: no-cache");

					// The time in the query makes each request URL differ, so a cached copy of the
					// file is not returned.
					string xml = webClient.DownloadString(versionInfo.VersionInfoDownloadUrl + "?r=" + DateTime.Now.ToLongTimeString());

					using (var ms = new MemoryStream(StringToUtf8ByteArray(xml)))
					using (XmlReader reader = XmlReader.Create(ms, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
					{
						XmlSerializer xmlSerializer = new XmlSerializer(typeof(VelneVia));
						onlineVersionInfo = xmlSerializer.Deserialize(reader) as VelneVia;
					}
				}
			}
			catch (Exception ex)
			{
				// If the download fails before deserialization, the error is stored on the fresh
				// instance, whose version numbers are all zero.
				if (onlineVersionInfo == null)
					onlineVersionInfo = versionInfo;

				onlineVersionInfo.LastException = ex;
			}

            // Local settings are copied onto the result whether or not the download succeeded; the
            // proxy is not.
            onlineVersionInfo.IsBetaVersion = versionInfo.IsBetaVersion;
            onlineVersionInfo.ManualCheck = versionInfo.ManualCheck;
            onlineVersionInfo.VersionInfoDownloadUrl = versionInfo.VersionInfoDownloadUrl;
            onlineVersionInfo.VersionToSkip = versionInfo.VersionToSkip;

			return onlineVersionInfo;
		}

		public static bool IsNewVersionOnline(Version currentVersion, VelneVia versionInfo)
		{
			if (versionInfo == null)
				return false;

            // A 404 means no version file is published: the error is cleared and no update is
            // reported.
            WebException webEx = versionInfo.LastException as WebException;
            if (webEx != null)
            {
                HttpWebResponse response = webEx.Response as HttpWebResponse;
                if (response != null)
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        versionInfo.LastException = null;
                        return false;
                    }
            }

			// Any status other than OK keeps the error and reports no update; a WebException
			// without an HTTP response goes on to the version comparison.
			WebException webException = versionInfo.LastException as WebException;
			if (webException != null)
			{
				HttpWebResponse response = webException.Response as HttpWebResponse;
				if (response != null)
                    if (response.StatusCode != HttpStatusCode.OK)
					   return false;
			}

			if (versionInfo.VersionToSkip == GetFullAvailableVersion(GetAvailableVersionString(versionInfo)))
				return false;

			Version availableVersion = new Version(versionInfo.Major, versionInfo.Minor, versionInfo.Build, versionInfo.MinorRevision);

            int result = availableVersion.CompareTo(currentVersion);
            if (result > 0)
                return true;

			return false;
		}

        public static bool IsBetaVersionNewer(VelneVia versionInfo, VelneVia betaVersionInfo)
        {
            if (versionInfo == null || betaVersionInfo == null)
                return false;

            Version currentVersion = new Version(versionInfo.Major, versionInfo.Minor, versionInfo.Build, versionInfo.MinorRevision);
			Version betaVersion = new Version(betaVersionInfo.Major, betaVersionInfo.Minor, betaVersionInfo.Build, betaVersionInfo.MinorRevision);

            int result = betaVersion.CompareTo(currentVersion);
            if (result > 0)
                return true;

            return false;
        }

        public static bool IsBetaBuild(VelneVia versionInfo)
        {
            return IsBetaBuild(versionInfo.Build);
        }

        public static bool IsBetaBuild(int buildNumber)
        {
            return IsBetaBuild(buildNumber.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A build is beta when its text starts with 1 to 4: 305 is a beta, but 512, 0 and
        /// negatives are not.
        /// </summary>
        public static bool IsBetaBuild(string buildNumberAsString)
        {
            if (buildNumberAsString.StartsWith("1") || buildNumberAsString.StartsWith("2") || buildNumberAsString.StartsWith("3") || buildNumberAsString.StartsWith("4"))
                return true;

            return false;
        }

		public static string GetAssemblyVersionString()
		{
			Version ver = Assembly.GetEntryAssembly().GetName().Version;
			return "{0}{1:00}{2}{3:00}".FormatWith(ver.Major, ver.Minor, ver.Build, ver.Revision);
		}

        public static string GetCurrentVersionString()
        {
			Version ver = Assembly.GetEntryAssembly().GetName().Version;
            return "{0}.{1}.{2}".FormatWith(ver.Major, ver.Minor, ver.Build);
        }

		public static string GetAvailableVersionString(VelneVia versionInfo)
		{
			return "{0}{1:00}{2}{3:00}".FormatWith(versionInfo.Major, versionInfo.Minor, versionInfo.Build, versionInfo.MinorRevision);
		}

		public static string GetVersionDisplayString(VelneVia versionInfo)
		{
			return "{0}.{1}.{2}".FormatWith(versionInfo.Major, versionInfo.Minor, versionInfo.Build);
		}

		public static long GetFullAvailableVersion(string versionString)
		{
			return long.Parse(versionString);
		}

		public static string GetZipDownloadUrl(string downloadUrl)
		{
			// Because the URL is lowercased first, the replacements match any casing, and the URL
			// that comes back is all lowercase.
			return downloadUrl.ToLowerInvariant().Replace("dradavikinstaller_", "dradavik_").Replace(".msi", ".zip");
		}

		private static byte[] StringToUtf8ByteArray(string pXmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			return encoding.GetBytes(pXmlString);
		}
	}
}
