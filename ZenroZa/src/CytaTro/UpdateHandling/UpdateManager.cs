/*
 * Fetches online version info for stable and beta releases, picks at most one newer release to
 * announce, and downloads a chosen installer, reporting each outcome through events.
 * CheckForUpdate starts up to four parallel fetches, one per channel and major version, and each
 * stores its VelneVia result in its own property. Once all finish,
 * VersionInfoProcessThenCompareVersion reads those properties and raises UpdateAvailable or
 * UpdateNotAvailable. StartUpdateDownload saves the file under a .temp name, and
 * DownloadFileCompleted renames it and raises UpdateDownloadCompleted or UpdateDownloadFinished. A
 * DownloadProgress of -1 marks that no download is being tracked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace CytaTro.UpdateHandling
{
    public class UpdateManager
    {
        /// <summary>
        /// Holds the client of the latest download, so that CancelUpdateDownload can cancel it and
        /// DownloadFileCompleted can detach its handlers.
        /// </summary>
        private WebClient webClient;
        /// <summary>
        /// Lower-cased server names already passed to the three-argument CheckForUpdate; Reset does
        /// not clear it, so each name is checked once per instance.
        /// </summary>
        private readonly List<string> doneNames = new List<string>();

        private string versionInfoTemplate;
        private string versionInfoBetaTemplate;
        private Version assemblyVersion;
        private bool updateDialogIsOpen;
        private string downloadFileLocation;

        private int downloadProgress;

        private VelneVia downloadVersionInfo;

        private VelneVia currentOnlineVersionInfo;
        private VelneVia currentOnlineBetaVersionInfo;
        private VelneVia nextOnlineVersionInfo;
        private VelneVia nextOnlineBetaVersionInfo;

        public Version AssemblyVersion { get => assemblyVersion; set => assemblyVersion = value; }

        public bool UpdateDialogIsOpen { get => this.updateDialogIsOpen; set => this.updateDialogIsOpen = value; }

        public string DownloadFileLocation { get => this.downloadFileLocation; set => this.downloadFileLocation = value; }

        public int DownloadProgress { get => this.downloadProgress; set => this.downloadProgress = value; }

        public VelneVia DownloadVersionInfo { get => this.downloadVersionInfo; set => this.downloadVersionInfo = value; }

        public VelneVia CurrentOnlineVersionInfo { get => this.currentOnlineVersionInfo; set => this.currentOnlineVersionInfo = value; }

        public VelneVia CurrentOnlineBetaVersionInfo { get => this.currentOnlineBetaVersionInfo; set => this.currentOnlineBetaVersionInfo = value; }

        public VelneVia NextOnlineVersionInfo { get => this.nextOnlineVersionInfo; set => this.nextOnlineVersionInfo = value; }

        public VelneVia NextOnlineBetaVersionInfo { get => this.nextOnlineBetaVersionInfo; set => this.nextOnlineBetaVersionInfo = value; }

        public event EventHandler<UpdateEventArgs> UpdateAvailable = delegate { };

        public event EventHandler<UpdateEventArgs> UpdateNotAvailable = delegate { };

        public event EventHandler<UpdateEventArgs> UpdateDownloadStarted = delegate { };

        public event EventHandler<UpdateEventArgs> UpdateDownloadProgress = delegate { };

        public event EventHandler<UpdateEventArgs> UpdateDownloadCompleted = delegate { };

        public event EventHandler<UpdateEventArgs> UpdateDownloadFinished = delegate { };

        public UpdateManager(Version assemblyVersion, string versionInfoTemplate, string versionInfoBetaTemplate)
        {
            this.versionInfoTemplate = versionInfoTemplate;
            this.versionInfoBetaTemplate = versionInfoBetaTemplate;
            this.AssemblyVersion = assemblyVersion;
            this.DownloadFileLocation = string.Empty;
            // Starts at -1, the value DownloadProgressChanged treats as "not tracking", so
            // progress events are ignored until StartUpdateDownload sets it to 0.
            this.DownloadProgress = -1;
        }

        /// <summary>
        /// Each fetch runs on its own task and writes a different property, so the tasks never
        /// write the same field. When processAndCompareVersionInfo is false, the results are only
        /// stored. A later call, such as the server overload, can compare them.
        /// </summary>
        public void CheckForUpdate(bool isManualCheck, bool includeBetaVersion, long versionToSkip, WebProxy webProxy = null, bool processAndCompareVersionInfo = true)
        {
            var tasks = new List<Task>();

            var t1 = Task.Factory.StartNew(() => this.SetOnlineVersion(new VelneVia
            {
                ManualCheck = isManualCheck,
                IsBetaVersion = false,
                VersionToSkip = versionToSkip,
                WebProxyConfiguration = webProxy,
                VersionInfoDownloadUrl = String.Format(this.versionInfoTemplate, AssemblyVersion.Major),
            }));
            tasks.Add(t1);

            var t2 = Task.Factory.StartNew(() => this.SetOnlineNextVersion(new VelneVia
            {
                ManualCheck = isManualCheck,
                IsBetaVersion = false,
                VersionToSkip = versionToSkip,
                WebProxyConfiguration = webProxy,
                VersionInfoDownloadUrl = String.Format(this.versionInfoTemplate, AssemblyVersion.Major + 1),
            }));
            tasks.Add(t2);

            // Beta info is fetched when asked for or when the running build counts as a beta
            // build. It is only compared, however, when includeBetaVersion is true.
            if (includeBetaVersion || VelneVia.IsBetaBuild(AssemblyVersion.Build))
            {
                var t3 = Task.Factory.StartNew(() => this.SetOnlineBetaVersion(new VelneVia
                {
                    ManualCheck = isManualCheck,
                    IsBetaVersion = true,
                    VersionToSkip = versionToSkip,
                    WebProxyConfiguration = webProxy,
                    VersionInfoDownloadUrl = String.Format(this.versionInfoBetaTemplate, AssemblyVersion.Major),
                }));
                tasks.Add(t3);

                var t4 = Task.Factory.StartNew(() => this.SetOnlineNextBetaVersion(new VelneVia
                {
                    ManualCheck = isManualCheck,
                    IsBetaVersion = true,
                    VersionToSkip = versionToSkip,
                    WebProxyConfiguration = webProxy,
                    VersionInfoDownloadUrl = String.Format(this.versionInfoBetaTemplate, AssemblyVersion.Major + 1),
                }));
                tasks.Add(t4);
            }

            if (processAndCompareVersionInfo)
            {
                // The continuation runs only after all fetches have ended, so the comparison sees
                // every property they set. It runs on a pool thread, and so do the events it
                // raises.
                Task.WhenAll(tasks).ContinueWith(t => { VersionInfoProcessThenCompareVersion(AssemblyVersion, includeBetaVersion, isManualCheck); });
            }
        }

        /// <summary>
        /// Compares a server's version, rather than this assembly's, against version info already
        /// fetched. It does not fetch anything itself. The version string must parse as
        /// System.Version, so text like "5.1.2" works and malformed text throws.
        /// </summary>
        public void CheckForUpdate(string serverName, string version, bool includeBetaVersion)
        {
            // Lower-casing makes the duplicate check case-insensitive, so "Srv" and "srv" count as
            // one name.
            serverName = serverName.ToLower();

            if (this.doneNames.Contains(serverName))
                return;

            // The name is recorded before the comparison runs, so if the comparison throws, the
            // name is still treated as done.
            this.doneNames.Add(serverName);

            var serverVersion = new System.Version(version);

            this.VersionInfoProcessThenCompareVersion(serverVersion, includeBetaVersion, false);
        }

        public void Reset()
        {
            this.CurrentOnlineVersionInfo = null;
            this.CurrentOnlineBetaVersionInfo = null;
            this.NextOnlineVersionInfo = NextOnlineVersionInfo = null;
            this.NextOnlineBetaVersionInfo = null;
        }

        private void SetOnlineVersion(VelneVia versionInfo)
        {
			this.CurrentOnlineVersionInfo = VelneVia.GetOnlineVersionInfo(versionInfo);
        }

        private void SetOnlineBetaVersion(VelneVia versionInfo)
        {
			this.CurrentOnlineBetaVersionInfo = VelneVia.GetOnlineVersionInfo(versionInfo);
        }

        private void SetOnlineNextVersion(VelneVia versionInfo)
        {
			this.NextOnlineVersionInfo = VelneVia.GetOnlineVersionInfo(versionInfo);
        }

        private void SetOnlineNextBetaVersion(VelneVia versionInfo)
        {
			this.NextOnlineBetaVersionInfo = VelneVia.GetOnlineVersionInfo(versionInfo);
        }

        /// <summary>
        /// Announces at most one release and returns. Current-major releases win over next-major
        /// ones. Within each major, when stable and beta are both newer, IsBetaVersionNewer picks
        /// between them. Only if nothing is newer is UpdateNotAvailable raised, carrying just the
        /// manual-check flag.
        /// </summary>
        private void VersionInfoProcessThenCompareVersion(Version serverVersion, bool includeBetaVersion, bool isManualCheck)
        {
			var stableUpdateIsAvailable = false;
			var betaUpdateIsAvailable = false;
			var nextBetaUpdateIsAvailable = false;

			// When betas are excluded, both beta flags stay false, so beta info fetched earlier is
			// never announced.
			if (includeBetaVersion)
			{
				betaUpdateIsAvailable = VelneVia.IsNewVersionOnline(serverVersion, this.CurrentOnlineBetaVersionInfo);
				nextBetaUpdateIsAvailable = VelneVia.IsNewVersionOnline(serverVersion, this.NextOnlineBetaVersionInfo);
			}

			stableUpdateIsAvailable = VelneVia.IsNewVersionOnline(serverVersion, this.CurrentOnlineVersionInfo);
			var nextStableUpdateIsAvailable = VelneVia.IsNewVersionOnline(serverVersion, this.NextOnlineVersionInfo);

			if (stableUpdateIsAvailable && betaUpdateIsAvailable)
			{
				if (VelneVia.IsBetaVersionNewer(this.CurrentOnlineVersionInfo, this.CurrentOnlineBetaVersionInfo))
				{
					this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.CurrentOnlineBetaVersionInfo));
					return;
				}

				this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.CurrentOnlineVersionInfo));
				return;
			}

			if (stableUpdateIsAvailable)
			{
				this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.CurrentOnlineVersionInfo));
				return;
			}

			if (betaUpdateIsAvailable)
			{
				this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.CurrentOnlineBetaVersionInfo));
				return;
			}

			if (nextStableUpdateIsAvailable && nextBetaUpdateIsAvailable)
			{
				if (VelneVia.IsBetaVersionNewer(this.NextOnlineVersionInfo, this.NextOnlineBetaVersionInfo))
				{
					this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.NextOnlineBetaVersionInfo));
					return;
				}

				this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.NextOnlineVersionInfo));
				return;
			}

			if (nextStableUpdateIsAvailable)
			{
				this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.NextOnlineVersionInfo));
				return;
			}

			if (nextBetaUpdateIsAvailable)
			{
				this.UpdateAvailable?.Invoke(this, new UpdateEventArgs(this.NextOnlineBetaVersionInfo));
				return;
			}

			this.UpdateNotAvailable?.Invoke(this, new UpdateEventArgs { IsManualCheck = isManualCheck });
		}

        public void StartUpdateDownload(VelneVia downloadVersionInfo)
        {
            // Setting 0 before starting lets DownloadProgressChanged accept events; a value of -1
            // would make it drop them.
            this.DownloadProgress = 0;

            this.DownloadFileLocation = string.Empty;
            this.DownloadVersionInfo = downloadVersionInfo;

            // If DownloadAsync fails synchronously, it raises UpdateDownloadFinished before the
            // UpdateDownloadStarted event below is raised.
            this.DownloadAsync();

            this.UpdateDownloadStarted?.Invoke(this, new UpdateEventArgs(downloadVersionInfo));
        }

        public void CancelUpdateDownload()
        {
            var filePath = string.Empty;
            // Setting -1 first makes DownloadProgressChanged ignore any progress events that
            // arrive after the cancel request.
            this.DownloadProgress = -1;
            this.DownloadFileLocation = filePath;

            if (this.webClient != null)
                this.webClient.CancelAsync();
        }

        /// <summary>
        /// Deletes matching installer files from the downloads folder. Every exception is
        /// swallowed, whether it comes from a single delete or from listing a missing folder, and a
        /// file that cannot be deleted does not stop the loop.
        /// </summary>
        public void CleanupRoyalTSInstaller()
        {
            try
            {
                foreach (var file in Directory.GetFiles(Environment.ExpandEnvironmentVariables(FilesystemPath.DownloadsFolderWindows), "RoyalTSv*Setup-*.exe"))
                {
                    try { File.Delete(file); } catch (Exception) { }
                }
            }
            catch (Exception) { }
        }

        public void CleanupDraroTecInstaller()
        {
            try
            {
                var installerPath = Environment.ExpandEnvironmentVariables(FilesystemPath.DraroTecCachingPath);

                // A blank or missing cache folder is treated as nothing to clean, so no exception
                // is needed for that case.
                if (String.IsNullOrWhiteSpace(installerPath) || !Directory.Exists(installerPath))
                    return;

                foreach (var file in Directory.GetFiles(installerPath, "RoyalTSServerSetup-*.exe"))
                {
                    try { File.Delete(file); } catch (Exception) { }
                }
            }
            catch (Exception) { }
        }

        private void DownloadAsync()
        {
            this.webClient = new WebClient();

            try
            {
                // The handlers are attached before the download starts, so completion and progress
                // events reach this instance.
                this.webClient.DownloadFileCompleted += this.DownloadFileCompleted;
                this.webClient.DownloadProgressChanged += this.DownloadProgressChanged;

                try
                {
                    var downloadUrl = new Uri(this.DownloadVersionInfo.DownloadUrl);
                    // The file name comes from the URL path's last segment. Query strings are left
                    // out because AbsolutePath excludes them.
                    var filePath = Path.Combine(Environment.ExpandEnvironmentVariables(FilesystemPath.DownloadsFolderWindows), Path.GetFileName(downloadUrl.AbsolutePath));
                    // Replace swaps every ".exe" in the path. For example, ".../Setup-1.2.exe"
                    // becomes ".../Setup-1.2.temp", so a partial download never carries the final
                    // name.
                    filePath = filePath.Replace(".exe", ".temp");

                    this.webClient.DownloadFileAsync(downloadUrl, filePath);
                    this.DownloadFileLocation = filePath;
                }
                catch (Exception ex)
                {
                    // Errors from building the URI or starting the download are stored on the
                    // version info. The subscriber then reads them from the UpdateDownloadFinished
                    // event.
                    this.DownloadVersionInfo.LastException = ex;
                    this.UpdateDownloadFinished?.Invoke(this, new UpdateEventArgs(this.DownloadVersionInfo));
                }
            }
            finally
            {
                this.webClient?.Dispose();
            }
        }

        void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Drops events while no download is tracked, such as after CancelUpdateDownload.
            if (this.DownloadProgress == -1) return;

            this.DownloadProgress = e.ProgressPercentage;
            this.UpdateDownloadProgress?.Invoke(this, new UpdateEventArgs(this.DownloadVersionInfo));
        }

        void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (this.webClient != null)
            {
                // Detaching here keeps this client from raising further events into this instance.
                this.webClient.DownloadFileCompleted -= this.DownloadFileCompleted;
                this.webClient.DownloadProgressChanged -= this.DownloadProgressChanged;
            }

            // With no version info there is nothing to report, so nothing is raised.
            if (this.DownloadVersionInfo == null)
                return;

            if (e.Cancelled || e.Error != null)
            {
                // A cancel leaves LastException null. Subscribers can therefore tell a cancel from
                // a failure by checking it.
                this.DownloadVersionInfo.LastException = e.Cancelled ? null : e.Error;
                this.DownloadFileLocation = string.Empty;

                this.UpdateDownloadFinished?.Invoke(this, new UpdateEventArgs(this.DownloadVersionInfo));
                this.DownloadVersionInfo = null;
                return;
            }

            // Recomputes the same paths DownloadAsync built from the URL, instead of reading
            // DownloadFileLocation. CancelUpdateDownload may have cleared that property.
            var downloadUrl = new Uri(this.DownloadVersionInfo.DownloadUrl);
            var filePath = Path.Combine(Environment.ExpandEnvironmentVariables(FilesystemPath.DownloadsFolderWindows), Path.GetFileName(downloadUrl.AbsolutePath));
            var tempPath = filePath.Replace(".exe", ".temp");

            try
            {
                // An older file with the final name is removed first, because File.Move throws
                // when the destination already exists.
                if (File.Exists(filePath))
                    File.Delete(filePath);

                File.Move(tempPath, filePath);
            }
            catch (Exception ex)
            {
                // A failed rename is reported like a failed download: the location is cleared and
                // the version info is released after the event.
                this.DownloadVersionInfo.LastException = ex;
                this.DownloadFileLocation = string.Empty;

                this.UpdateDownloadFinished?.Invoke(this, new UpdateEventArgs(this.DownloadVersionInfo));
                this.DownloadVersionInfo = null;
                return;
            }

            this.DownloadFileLocation = filePath;

            // Unlike the failure paths, success keeps DownloadVersionInfo set and points
            // DownloadFileLocation at the renamed file for the subscriber.
            this.DownloadVersionInfo.LastException = null;
            this.UpdateDownloadCompleted?.Invoke(this, new UpdateEventArgs(this.DownloadVersionInfo));
        }
    }
}
