using System;

namespace CytaTro.Utils
{
    public static class RoyalDynamicFolderUtils
    {
        /// <summary>
        /// Returns true when the trimmed script begins with "#!"; shebang gets text only when a
        /// later python, ruby or MAXScript marker is found.
        /// </summary>
        public static bool ScriptStartsWithShebang(string script, out string shebang)
        {
            bool rtn = false;
            shebang = string.Empty;

            if (!string.IsNullOrEmpty(script=script?.Trim()) && (rtn = script.StartsWith("#!", StringComparison.CurrentCultureIgnoreCase)))
            {
                int index = script.IndexOf("#!python", StringComparison.CurrentCultureIgnoreCase);
                // An index of 0 means the marker is the first line itself, so nothing precedes it
                // and the next marker is tried.
                if (index <= 0)
                {
                    index = script.IndexOf("#!ruby", StringComparison.CurrentCultureIgnoreCase);
                }

                if (index <= 0)
                {
                    index = script.IndexOf("#!MAXScript", StringComparison.CurrentCultureIgnoreCase);
                }

                if (index > 0)
                {
                    // Takes everything before the marker, e.g. "#!/bin/x\n#!python..." gives
                    // "#!/bin/x\n".
                    shebang = script.Substring(0, index);
                }
            }

            return rtn;
        }
    }
}
