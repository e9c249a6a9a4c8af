using System;
using System.Collections.Generic;
using System.Linq;
using TaltaBex;
using MelteNex.XF.Settings;

namespace MelteNex.XF.Helpers
{
    /// <summary>
    /// Used for replacing variables in external application configure settings with actual values.
    /// </summary>
    public class VariableReplacer
    {
        private readonly SettingsProviderBase _settings;

        public VariableReplacer(SettingsProviderBase settings)
        {
            _settings = settings;
        }


        /// <summary>
        /// Returns the <paramref name="input"/> after additional variables have been replaced.
        /// Replaces <paramref name="input"/> with the content of the <paramref name="connection"/>.
        /// Variables in the <paramref name="input"/> are similar to '$VARIABLENAME$'.
        /// The name of the variable will be the property name (names are case sensitive).
        /// </summary>
        public string GetResolvedTemplate(string input, RoyalConnection connection, CredentialInfo credentialInfo, string stripRDGInfoStartingAtString, bool urlEncode=false)
        {
            // Connection properties and credentials are resolved first. The type-specific passes
            // below run over that result, so a type-specific placeholder left in the text, or
            // inserted by this step, is still filled.
            string retValue = Replace(input, connection, credentialInfo, urlEncode);

            // Only these three ObjectType values get extra variables, and any other type gets just
            // the generic pass. Each cast assumes ObjectType matches the runtime type; otherwise
            // it throws InvalidCastException.
            switch (connection.ObjectType)
            {
                case nameof(RoyalRDSConnection):
                    retValue = RDSVariablesReplace(retValue, (RoyalRDSConnection)connection, stripRDGInfoStartingAtString, urlEncode);
                    break;
                case nameof(RoyalVNCConnection):
                    retValue = VNCVariablesReplace(retValue, (RoyalVNCConnection)connection, urlEncode);
                    break;
                case nameof(RoyalSSHConnection):
                    retValue = SSHVariablesReplace(retValue, (RoyalSSHConnection)connection, urlEncode);
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Replaces the remote desktop gateway and display variables found in the <paramref name="input"/> text with the values of the <paramref name="connection"/>.
        /// If no gateway is used, the <paramref name="input"/> is cut off at the last occurrence of <paramref name="stripRDGInfoStartingAtString"/>.
        /// </summary>
        private string RDSVariablesReplace(string input, RoyalRDSConnection connection, string stripRDGInfoStartingAtString, bool urlEncode)
        {
            string rdgWorkingHostname = string.Empty;
            string rdgWorkingUsername = string.Empty;
            string rdgWorkingDomain = string.Empty;
            string rdgWorkingPassword = string.Empty;

            int rdgUsageMethod = connection.EffectiveRDSGatewayUsageMethod;

            string rdsGatewayHostName = connection.EffectiveRDSGatewayHostName;

            // Gateway values are filled only when the usage method is 1 or more and the host is
            // not blank. Otherwise every gateway placeholder except the usage method is replaced
            // with an empty string.
            if (rdgUsageMethod >= 1 && !String.IsNullOrWhiteSpace(rdsGatewayHostName))
            {
                rdgWorkingHostname = rdsGatewayHostName.Trim();

                //If we are using the 'connection only' setting, then our variables will use the stored settings:
                if (connection.EffectiveRDSGatewayCredentialMode == 1 || connection.EffectiveRDSGatewayCredentialMode == 2)
                {
                    rdgWorkingUsername = GetUsernameFromQualifiedUsername(connection.EffectiveUsername);
                    rdgWorkingDomain = GetDomainFromQualifiedUsername(connection.EffectiveUsername);
                    rdgWorkingPassword = connection.EffectivePassword;

                }
                else // If we are using connection specific or stored credentials.
                {
                    // Mode 3 needs both a gateway user name and a password. If either is blank,
                    // the gateway credentials stay empty.
                    if (connection.EffectiveRDSGatewayCredentialMode == 3 && !String.IsNullOrWhiteSpace(connection.EffectiveRDSGatewayUserName) && !String.IsNullOrWhiteSpace(connection.EffectiveRDSGatewayPassword))
                    {
                        rdgWorkingUsername = GetUsernameFromQualifiedUsername(connection.EffectiveRDSGatewayUserName);
                        rdgWorkingDomain = GetDomainFromQualifiedUsername(connection.EffectiveRDSGatewayUserName);
                        rdgWorkingPassword = connection.EffectiveRDSGatewayPassword;
                    }
                    else if (connection.EffectiveRDSGatewayCredentialMode == 4 || connection.EffectiveRDSGatewayCredentialMode == 5)
                    {
                        // Mode 4 looks the credential up by ID and mode 5 by name. A missing
                        // object, or one that is not a RoyalCredential, gives null and leaves the
                        // gateway credentials empty. They also stay empty when its user name or
                        // password is blank.
                        RoyalCredential refRDGCredential = null;
                        if (connection.EffectiveRDSGatewayCredentialMode == 4)
                            refRDGCredential = connection.Store.GetObjectByID(connection.EffectiveRDSGatewayCredentialID) as RoyalCredential;
                        else if (connection.EffectiveRDSGatewayCredentialMode == 5)
                            refRDGCredential = connection.Store.GetObjectByName(connection.EffectiveRDSGatewayCredentialName) as RoyalCredential;
                        if (refRDGCredential != null)
                        {
                            if (!String.IsNullOrWhiteSpace(refRDGCredential.UserName) && !String.IsNullOrWhiteSpace(refRDGCredential.Password))
                            {
                                rdgWorkingUsername = GetUsernameFromQualifiedUsername(refRDGCredential.UserName);
                                rdgWorkingDomain = GetDomainFromQualifiedUsername(refRDGCredential.UserName);
                                rdgWorkingPassword = refRDGCredential.Password;
                            }
                        }
                    }
                }
            }

            // The usage method is written as stored, even when no gateway host is set and the
            // other gateway values are empty.
            input = input.Replace("$RDGATEWAYUSAGEMETHOD$", rdgUsageMethod.ToString());
            input = input.Replace("$RDGATEWAYHOSTNAME$", GetResolvedValue(rdgWorkingHostname, urlEncode));
            input = input.Replace("$RDGATEWAYUSERNAME$", GetResolvedValue(rdgWorkingUsername, urlEncode));
            input = input.Replace("$RDGATEWAYDOMAIN$", GetResolvedValue(rdgWorkingDomain, urlEncode));
            input = input.Replace("$RDGATEWAYPASSWORD$", GetResolvedValue(rdgWorkingPassword, urlEncode));

            // Trimming runs after the gateway placeholders are filled, so it cuts the resolved
            // text. Everything from the last occurrence of the marker onwards, marker included, is
            // dropped. If the marker is absent, LastIndexOf returns -1, Substring throws, and the
            // swallowed exception leaves the text unchanged.
            if (rdgUsageMethod < 1 || string.IsNullOrEmpty(rdgWorkingHostname))
            {
                if (!string.IsNullOrEmpty(stripRDGInfoStartingAtString))
                {
                    try
                    {
                        input = input.Substring(0, input.LastIndexOf(stripRDGInfoStartingAtString, System.StringComparison.Ordinal));
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            int desktopWidth = connection.DesktopWidth;
            int desktopHeight = connection.DesktopHeight;
            int colorDepth = connection.ColorDepth;
            // Width and height are replaced as a pair. If either stored dimension is 0, or the
            // settings ignore stored sizes, both come from the application settings.
            if (connection.DesktopHeight == 0 || connection.DesktopWidth == 0 || _settings.UserData.AlwaysOverrideRDPDesktopSize)
            {
                desktopWidth = _settings.UserData.RDPDesktopWidth;
                desktopHeight = _settings.UserData.RDPDesktopHeight;
            }
            // Colour depth is chosen independently of the desktop size.
            if (_settings.UserData.AlwaysOverrideRDPColorDepth)
            {
                colorDepth = _settings.UserData.RDPColorDepth;
            }
            input = input.Replace("$DESKTOPWIDTH$", desktopWidth.ToString());
            input = input.Replace("$DESKTOPHEIGHT$", desktopHeight.ToString());
            input = input.Replace("$COLORDEPTH$", colorDepth.ToString());
            input = input.Replace("$NLAENABLED$", connection.NetworkLevelAuthentication ? "1" : "0");

            return input;
        }

        /// <summary>
        /// Replaces the VNC specific variables found in the <paramref name="input"/> text with the values of the <paramref name="connection"/>.
        /// </summary>
        private string VNCVariablesReplace(string input, RoyalVNCConnection connection, bool urlEncode)
        {
            // The conditional applies to the whole || expression, so either flag gives "8" and
            // otherwise the value is "16".
            string eightBitMode = (_settings.UserData.AlwaysUseVNCEightBitMode && _settings.UserData.VNCEigthBitMode) || connection.EightBitMode ? "8" : "16";
            input = input.Replace("$EIGHTBITMODE$", eightBitMode);
            return input;
        }

        private string SSHVariablesReplace(string input, RoyalSSHConnection connection, bool urlEncode)
        {
            string protocol = "SSH";
            // A tunnel type takes precedence over telnet. The protocol is the text before the
            // first ';', so "SSHTunnel;x" yields "SSHTunnel", or the whole value when there is no
            // ';'.
            if (!string.IsNullOrWhiteSpace(connection.ConnectionType) && connection.ConnectionType.Contains("SSHTunnel"))
            {
                try
                {
                    protocol = connection.ConnectionType.Split(';')[0];
                }
                catch { }
            }
            else if (connection.IsTelnetConnection)
            {
                protocol = "Mixed";
            }
            input = input.Replace("$PROTOCOLTYPE$", protocol);
            return input;
        }


        /// <summary>
        /// Replaces variables found in the <paramref name="input"/> text with the <paramref name="connection"/> property corresponding to the variable name.
        /// Variables in the <paramref name="input"/> are similar to '$VARIABLENAME$'.
        /// The name of the variable will be the property name (names are case sensitive). Username and Password variables are a special exception to this rule.
        /// </summary>
        public string Replace(string input, RoyalConnection connection, CredentialInfo credentialInfo, bool urlEncode)
        {
            if (connection == null)
                return input;

            string output = input.Replace("$OwnerName$", "$OwnerName$"); // this will appear blank if we don't make some changes first.
            // Names are taken from the original input, not from output, so inserted values are not
            // scanned for further names.
            foreach (string variable in GetVariables(input, '$'))
            {
                // These four names are case-sensitive and are the only ones read from
                // credentialInfo, which is dereferenced only when one of them appears. $Domain$
                // and $StrippedUsername$ also need a non-null Username, and an exception here is
                // not caught.
                if (variable == "Username")
                    output = output.Replace("$Username$", GetResolvedValue(credentialInfo.Username, urlEncode));
                else if (variable == "Password")
                    output = output.Replace("$Password$", GetResolvedValue(credentialInfo.Password, urlEncode));
                else if (variable == "Domain")
                    output = output.Replace("$Domain$", GetResolvedValue(GetDomainFromQualifiedUsername(credentialInfo.Username), urlEncode));
                else if (variable == "StrippedUsername")
                    output = output.Replace("$StrippedUsername$", GetResolvedValue(GetUsernameFromQualifiedUsername(credentialInfo.Username), urlEncode));
                else
                {
                    // looking up all other variables
                    try
                    {
                        // Any exception from the property lookup is swallowed, and the placeholder
                        // stays in the text as written.
                        output = output.Replace(string.Format("${0}$", variable), GetResolvedValue(connection.GetPropertyValueByName(variable), urlEncode));
                    }
                    catch
                    {
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// If input contains the &lt;domain&gt;\&lt;username&gt; system, then the username will be trimmed down to just the username.
        /// </summary>
        private string GetUsernameFromQualifiedUsername(string input)
        {
            // "CORP\alice" gives "alice". Only the part between the first and second backslash is
            // returned, and null input throws.
            if (input.Contains("\\"))
            {
                return input.Split('\\')[1];
            }
            return input;
        }
        /// <summary>
        /// If input contains the &lt;domain&gt;\&lt;username&gt; system, then the domain is returned, otherwise an empty string.
        /// </summary>
        private string GetDomainFromQualifiedUsername(string input)
        {
            // "CORP\alice" gives "CORP" and "alice" gives an empty string. Null input throws.
            if (input.Contains("\\"))
            {
                return input.Split('\\')[0];
            }
            return string.Empty;
        }

        private static string GetResolvedValue(string value, bool urlEncode)
        {
            // WebUtility.UrlEncode turns a space into "+" and returns null for null. A null
            // replacement value makes string.Replace remove the placeholder.
            if (urlEncode)
                return System.Net.WebUtility.UrlEncode(value);
            return value;
        }

        /// <summary>
        /// Yields names enclosed by single identifiers. A space cancels an open name, so "$my var$"
        /// yields nothing. "$$" is skipped and closes any open name, so "$A$$B$" also yields
        /// nothing, while "$A$-$B$" yields "A" and "B".
        /// </summary>
        private IEnumerable<string> GetVariables(string input, char identifier)
        {
            bool isOn = false;
            int start = 0;
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == ' ')
                {
                    isOn = false;
                    continue;
                }
                if (input[i] != identifier)
                    continue;

                // a doubled identifier is skipped and ends the current variable
                if (i + 1 < input.Length && input[i + 1] == identifier)
                {
                    isOn = false;
                    i++;
                    continue;
                }

                if (isOn)
                {
                    isOn = false;
                    string variable = input.Substring(start + 1, i - start - 1);
                    if (variable.Length > 0)
                        yield return variable;
                }
                else
                {
                    isOn = true;
                    start = i;
                }
            }
        }
    }
}
