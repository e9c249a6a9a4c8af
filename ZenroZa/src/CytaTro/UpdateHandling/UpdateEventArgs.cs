/*
 * Event data for an update check, holding whether the user started it and the version details it
 * found, which may stay null.
 */
using System;

namespace CytaTro.UpdateHandling
{
	public class UpdateEventArgs : EventArgs
	{
		private bool isManualCheck;
		public bool IsManualCheck
		{
			set { isManualCheck = value; }
			get { return isManualCheck; }
		}

		private VelneVia versionInfo;
		public VelneVia VersionInfo
		{
			set { versionInfo = value; }
			get { return versionInfo; }
		}

		public UpdateEventArgs()
		{
		}

		public UpdateEventArgs(VelneVia versionInfo)
		{
			VersionInfo = versionInfo;
		}
	}
}
