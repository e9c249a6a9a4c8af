/*
 * Builds the JavaScript text handed to a browser extension so that it can fill in and submit login
 * forms for RoyalWebConnection and RoyalTeamViewerConnection objects. Each public entry point
 * builds a BrowserPluginLoginInformation, which resolves tokens in every autofill element's
 * replacement value. GetAutoFillScript then joins several embedded JavaScript resources with a
 * generated jsonData statement. The execution-script path returns only that statement. Before a
 * web content script is built, ConvertOldAutoFillMappings rewrites old-format mappings into
 * AutoFillMappingX, so that call changes the connection passed in.
 */
using Newtonsoft.Json;
using TaltaBex;
using TaltaBex.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace LorroFen.BrowserExtensions
{
    /// <summary>
    /// Stateless helpers; every member is static and the class keeps no fields, so callers need no
    /// setup or call order.
    /// </summary>
    public static class BrowserPluginUtils
    {
        /// <summary>
        /// Returns the whole text of a resource embedded in this assembly, and throws
        /// ArgumentException when it cannot be located.
        /// </summary>
        private static string ReadEmbeddedResource(string embeddedResourceFileName)
        {
            Assembly containingAssembly = typeof(BrowserPluginUtils).GetTypeInfo().Assembly;
            // Resources are first looked up under the assembly name as prefix, e.g.
            // "Asm.AutoFillScript.js" for an assembly named Asm.
            string name = containingAssembly.GetName().Name + "." + embeddedResourceFileName;

            var stream = default(Stream);
            // Any exception from the exact-name lookup leaves stream null, so the suffix search
            // below runs instead of the call failing.
            try
            {
                stream = containingAssembly.GetManifestResourceStream(name);
            }
            catch
            {
                // ignore exceptions and try again
            }

            if (stream == null)
            {
                // The fallback accepts any resource ending in "." plus the file name, which covers
                // resources stored under a different namespace prefix. Only a single match is
                // used: zero matches or two or more leave stream null and lead to the exception
                // below.
                var names = containingAssembly.GetManifestResourceNames().Where(n => n.EndsWith("." + embeddedResourceFileName)).ToArray();
                switch (names.Length)
                {
                    case 0:
                        break;
                    case 1:
                        stream = containingAssembly.GetManifestResourceStream(names[0]);
                        break;
                }
            }

            if (stream == null)
            {
                throw new ArgumentException("Embedded resource '" + embeddedResourceFileName + "' not found in Assembly '" + containingAssembly.GetName().Name + "'");
            }

            // Disposing the reader also disposes the resource stream.
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns an empty string when there is nothing to fill. Otherwise it returns the embedded
        /// scripts followed by the jsonData statement, each on its own line and in a fixed order,
        /// so the statement comes after the resources are defined.
        /// </summary>
        private static string GetAutoFillScript(BrowserPluginLoginInformation loginInformation, bool includeJson, int delayInMilliseconds)
        {
            // Null login information, a null mapping array and an empty one all return early, so
            // no resource is read in these cases.
            if (loginInformation?.AutoFillMapping == null || loginInformation.AutoFillMapping.Length == 0)
            {
                return string.Empty;
            }

            string statementsScript = ReadEmbeddedResource("AutoFillScript.js");
            // With includeJson false, an empty string is still appended below, giving a blank line
            // in its place.
            string jsonDataScript = !includeJson ? string.Empty : ReadEmbeddedResource("JsonData.js");
            string autoFillResourcesScript = ReadEmbeddedResource("AutoFillResources.js");
            // Every occurrence of this marker text is removed from the loader script before it is
            // added.
            string loadAutoFillResourcesScript = ReadEmbeddedResource("LoadAutoFillResources.js").Replace("approle-7e3be93f-e5b1-4359-8936-94feaccd44d3", string.Empty);
            string jsonScript = GetJsonScript(loginInformation, delayInMilliseconds);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(statementsScript);
            sb.AppendLine(jsonDataScript);
            sb.AppendLine(autoFillResourcesScript);
            sb.AppendLine(loadAutoFillResourcesScript);
            sb.AppendLine(jsonScript);

            return sb.ToString();
        }

        /// <summary>
        /// Serializes the whole login information object (only AutoFillMapping carries
        /// JsonProperty) and returns an empty string when there are no mappings.
        /// </summary>
        private static string GetJsonScript(BrowserPluginLoginInformation loginInformation, int delayInMilliseconds)
        {
            var jsonLoginInformation = JsonConvert.SerializeObject(loginInformation, Formatting.None);
            if (loginInformation != null && loginInformation.AutoFillMapping != null && loginInformation.AutoFillMapping.Length > 0)
            {
                return GetJsonScript(jsonLoginInformation, delayInMilliseconds);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Wraps the JSON in a single-quoted JavaScript string literal and can schedule processing
        /// of it.
        /// </summary>
        private static string GetJsonScript(string loginInformationJson, int delayInMilliseconds)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not itself doubled. For example, JSON {"a":"it's"} becomes var jsonData =
            // '{"a":"it\'s"}';.
            var jsonScript = string.Format("var jsonData = '{0}';", loginInformationJson.Replace("\\", "\\\\").Replace("'", "\\'"));

            // Only a positive delay appends the setTimeout call, e.g. 500 yields
            // setTimeout(function() { ProcessJsonData(jsonData); }, 500). With zero or a negative
            // delay only the variable is declared, and nothing in this statement calls
            // ProcessJsonData.
            if (delayInMilliseconds > 0)
            {
                jsonScript += string.Format(" setTimeout(function() {{ ProcessJsonData(jsonData); }}, {0});", delayInMilliseconds);
            }

            return jsonScript;
        }

        /// <summary>
        /// The deprecated overloads fill in missing arguments and forward down to the five-argument
        /// overload. The defaults are includeJson false, hiding passwords under lockdown true, the
        /// delay from GetAutoFillDelay for the effective credential, and the credential from
        /// GetEffectiveCredential.
        /// </summary>
        [Obsolete("DEPRECATED - Use another overload")]
        public static string GetAutoFillContentScriptForWebConnection(RoyalWebConnection webConnection)
        {
            return GetAutoFillContentScriptForWebConnection(webConnection, false, true);
        }

        [Obsolete("DEPRECATED - Use another overload")]
        public static string GetAutoFillContentScriptForWebConnection(RoyalWebConnection webConnection, bool includeJson)
        {
            return GetAutoFillContentScriptForWebConnection(webConnection, includeJson, true);
        }

        [Obsolete("DEPRECATED - Use another overload")]
        public static string GetAutoFillContentScriptForWebConnection(RoyalWebConnection webConnection, bool includeJson, bool isLockdownHidePasswordsEnforced)
        {
            return GetAutoFillContentScriptForWebConnection(
                webConnection, 
                includeJson, 
                isLockdownHidePasswordsEnforced, 
                webConnection.GetAutoFillDelay(webConnection.GetEffectiveCredential()));
        }

        [Obsolete("DEPRECATED - Use another overload")]
        public static string GetAutoFillContentScriptForWebConnection(RoyalWebConnection webConnection, bool includeJson, bool isLockdownHidePasswordsEnforced, int delayInMilliseconds)
        {
            return GetAutoFillContentScriptForWebConnection(
                webConnection, 
                includeJson, 
                isLockdownHidePasswordsEnforced, 
                delayInMilliseconds, 
                webConnection.GetEffectiveCredential());
        }
        
        /// <summary>
        /// Converts old mappings on the connection first, so that the login information built next
        /// can see mappings stored only in the old field.
        /// </summary>
        public static string GetAutoFillContentScriptForWebConnection(RoyalWebConnection webConnection, bool includeJson, bool isLockdownHidePasswordsEnforced, int delayInMilliseconds, CredentialInfo effectiveCredential)
        {
            ConvertOldAutoFillMappings(webConnection);
            var loginInformation = new BrowserPluginLoginInformation(webConnection, isLockdownHidePasswordsEnforced, effectiveCredential);
            return GetAutoFillScript(loginInformation, includeJson, delayInMilliseconds);
        }

        [Obsolete("DEPRECATED - Use another overload")]
        public static string GetAutoFillExecutionScriptForWebConnection(RoyalWebConnection webConnection, bool isLockdownHidePasswordsEnforced)
        {
            return GetAutoFillExecutionScriptForWebConnection(webConnection, isLockdownHidePasswordsEnforced, webConnection.GetAutoFillDelay(webConnection.GetEffectiveCredential()));
        }

        [Obsolete("DEPRECATED - Use another overload")]
        public static string GetAutoFillExecutionScriptForWebConnection(RoyalWebConnection webConnection, bool isLockdownHidePasswordsEnforced, int delayInMilliseconds)
        {
            return GetAutoFillExecutionScriptForWebConnection(webConnection, isLockdownHidePasswordsEnforced, delayInMilliseconds, webConnection.GetEffectiveCredential());
        }

        /// <summary>
        /// Yields just the jsonData statement without the embedded resources, and it does not run
        /// ConvertOldAutoFillMappings. It returns an empty string when no mapping survives token
        /// resolution.
        /// </summary>
        public static string GetAutoFillExecutionScriptForWebConnection(RoyalWebConnection webConnection, bool isLockdownHidePasswordsEnforced, int delayInMilliseconds, CredentialInfo effectiveCredential)
        {
            var loginInformation = new BrowserPluginLoginInformation(webConnection, isLockdownHidePasswordsEnforced, effectiveCredential);
            return GetJsonScript(loginInformation, delayInMilliseconds);
        }

        public static string GetAutoFillContentScriptForTeamViewerConnection(RoyalTeamViewerConnection teamViewerConnection, List<AutoFillElement> autoFillElements, bool includeJson, bool isLockdownHidePasswordsEnforced)
        {
            // The overloads without a delay use 500 milliseconds.
            return GetAutoFillContentScriptForTeamViewerConnection(teamViewerConnection, autoFillElements, includeJson, isLockdownHidePasswordsEnforced, 500);
        }

        public static string GetAutoFillContentScriptForTeamViewerConnection(RoyalTeamViewerConnection teamViewerConnection, List<AutoFillElement> autoFillElements, bool includeJson, bool isLockdownHidePasswordsEnforced, int delayInMilliseconds)
        {
            // The element list is serialized into one JSON string per element, the same format
            // that BrowserPluginLoginInformation parses with AutoFillElement.FromJson.
            var autoFillMappings = AutoFillElement.AutoFillElementListToJsonStringArray(autoFillElements);

            return GetAutoFillContentScriptForTeamViewerConnection(teamViewerConnection, autoFillMappings, includeJson, isLockdownHidePasswordsEnforced, delayInMilliseconds);
        }

        public static string GetAutoFillContentScriptForTeamViewerConnection(RoyalTeamViewerConnection teamViewerConnection, string[] mappings, bool includeJson, bool isLockdownHidePasswordsEnforced)
        {
            return GetAutoFillContentScriptForTeamViewerConnection(teamViewerConnection, mappings, includeJson, isLockdownHidePasswordsEnforced, 500);
        }

        public static string GetAutoFillContentScriptForTeamViewerConnection(RoyalTeamViewerConnection teamViewerConnection, string[] mappings, bool includeJson, bool isLockdownHidePasswordsEnforced, int delayInMilliseconds)
        {
            // The connection is passed both as the token source and as the dynamic credential
            // source, with no credential info or credential.
            var loginInformation = new BrowserPluginLoginInformation(teamViewerConnection, null, null, mappings, isLockdownHidePasswordsEnforced);
            return GetAutoFillScript(loginInformation, includeJson, delayInMilliseconds);
        }
        
        /// <summary>
        /// Drops null, empty and whitespace-only entries; order is kept. For example, ["a", " ",
        /// null] gives ["a"].
        /// </summary>
        public static string[] GetAutoFillMappingsWithoutEmptyMappings(string[] mappings)
        {
            return mappings.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        }

        /// <summary>
        /// Runs only when the old AutoFillMapping field has entries and AutoFillMappingX has no
        /// non-blank entry, so a connection that already has new-format data is left unchanged.
        /// </summary>
        public static void ConvertOldAutoFillMappings(RoyalWebConnection connection)
        {
            if (connection.AutoFillMapping.Length > 0 && GetAutoFillMappingsWithoutEmptyMappings(connection.AutoFillMappingX).Length == 0)
            {
                // connection has AutoFill mappings, but not in the intended field - so lets update it
                
                // first convert the old format into new ones and store them in a list
                List<AutoFillElement> autoFillElements = new List<AutoFillElement>();

                // Old entries are split into three parts: field name, value and input type. The
                // type is compared in upper case, and entries with any other part count or type
                // are dropped.
                foreach (var oldAutoFillMapping in connection.AutoFillMapping)
                {
                    var arrayFromString = oldAutoFillMapping.Split(AutoFillUtils.oldMappingSplitChar);

                    // The first pass collects only value entries, each becoming a ReplaceValue
                    // element whose selector matches an input by its name attribute.
                    if (arrayFromString.Length == 3 && arrayFromString[2].ToUpper() == RoyalCredential.AutoFillInputType_Value)
                    {
                        autoFillElements.Add(new AutoFillElement()
                        {
                            Mode = AutoFillMode.ReplaceValue,
                            Name = arrayFromString[0],
                            Selector = "input[name=\"" + arrayFromString[0] + "\"]",
                            ReplacementValue = arrayFromString[1]
                        });
                    }
                }


                // A second pass adds click elements, so every value fill comes before every button
                // click whatever their order in the old array.
                foreach (var oldAutoFillMapping in connection.AutoFillMapping)
                {
                    var arrayFromString = oldAutoFillMapping.Split(AutoFillUtils.oldMappingSplitChar);

                    if (arrayFromString.Length == 3 && arrayFromString[2].ToUpper() == RoyalCredential.AutoFillInputType_Button)
                    {
                        autoFillElements.Add(new AutoFillElement()
                        {
                            Mode = AutoFillMode.Click,
                            Name = arrayFromString[0],
                            Selector = "input[name=\"" + arrayFromString[0] + "\"]",
                        });
                    }
                }
                
                // Overwrites AutoFillMappingX on the connection itself with the converted elements
                // as JSON strings.
                connection.AutoFillMappingX = AutoFillElement.AutoFillElementListToJsonStringArray(autoFillElements.ToList());
            }
        }

    }

    /// <summary>
    /// Holds the resolved autofill elements that are serialized to JSON for the browser script.
    /// </summary>
    [JsonObject]
    public class BrowserPluginLoginInformation
    {
        /// <summary>
        /// Each entry is one AutoFillElement as a JSON string, with its replacement value already
        /// token-resolved.
        /// </summary>
        private string[] autoFillMapping;

        [JsonProperty]
        public string[] AutoFillMapping
        {
            get { return autoFillMapping; }
            set { autoFillMapping = value; }
        }

        /// <summary>
        /// Gives Json.NET a public parameterless constructor to create an instance with.
        /// </summary>
        public BrowserPluginLoginInformation()
        {
        }
        
        /// <summary>
        /// Resolves tokens against a credential alone; the credential serves as both the object and
        /// the dynamic source.
        /// </summary>
        public BrowserPluginLoginInformation(RoyalCredential credential, bool isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled)
        {
            var autoFillValues = credential.AutoFillMapping;
            var autoFillMappingList = new List<string>();

            if (autoFillValues != null)
            {
                // When the flag is set, a token whose policy is the lockdown hide-passwords policy
                // is cancelled, so the password is not put into the replacement value.
                Action<object, TokenResolverEventArgs> onTokenResolving = (sender, args) =>
                {
                    if (args.TokenData?.PolicyName == RoyalWebConnection.LockdownHidePasswordsPolicyName && isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled)
                    {
                        args.Cancel = true;
                    }
                };

                // Input order is kept, but any entry whose parsing or token resolution throws is
                // skipped, so the result can be shorter than the input.
                for (var i = 0; i < autoFillValues.Length; i++)
                {
                    var autoFillValue = autoFillValues[i];

                    try
                    {
                        var autoFillElement = AutoFillElement.FromJson(autoFillValue);
                        var effectiveCredential = new CredentialInfo(credential);
                        autoFillElement.ReplacementValue = autoFillElement.ReplacementValue.ResolveTokens(credential, effectiveCredential, credential, effectiveCredential, null, null, null, onTokenResolving, null);

                        autoFillMappingList.Add(autoFillElement.ToJson());
                    }
                    catch
                    {
                        // Deobfuscation failed. Ignore the autofill value
                    }
                }
            }

            // A null input array yields an empty array, never null.
            this.AutoFillMapping = autoFillMappingList.ToArray();
        }

	    public BrowserPluginLoginInformation(RoyalWebConnection connection, bool isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled, CredentialInfo effectiveCredentials)
	    {
	        RoyalCredential effectiveCredential;
	        RoyalBase dynamicCredentialSource;

            // GetAutoFillMappings also reports the effective credential and the dynamic credential
            // source that the tokens are resolved against.
            var autoFillMappings = connection.GetAutoFillMappings(out effectiveCredential, out dynamicCredentialSource, effectiveCredentials);

            InitAutoFillValues(
                connection, effectiveCredentials,
                effectiveCredential, autoFillMappings, dynamicCredentialSource, 
                isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled);
        }

        [Obsolete("DEPRECATED - Use overload with CredentialInfo parameter instead")]
        public BrowserPluginLoginInformation(RoyalWebConnection connection, bool isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled)
            : this(connection,
                isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled,
                connection.GetEffectiveCredential())
        {
        }

        /// <summary>
        /// The connection itself acts as the dynamic credential source.
        /// </summary>
        public BrowserPluginLoginInformation(RoyalConnection connection, CredentialInfo credInfo, RoyalCredential cred, string[] mappings, bool isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled)
	    {
            InitAutoFillValues(
                connection, credInfo,
                cred, mappings, connection, 
                isLockdownHidePasswordsEnforcedAndWebConnectionOverwriteIsNotEnabled);
        }

	    /// <summary>
	    /// Shared by the connection constructors; resolves tokens in each element's replacement
	    /// value, with the effective credential info used at both credential positions.
	    /// </summary>
	    private void InitAutoFillValues(RoyalConnection connection, CredentialInfo effectiveCredInfoAtCurrentDepth,
            RoyalCredential credential, string[] autoFillValues, RoyalBase dynamicCredentialSource,
            bool isLockdownHidePasswordsEnforced)
        {
            var autoFillMappingList = new List<string>();

            if (autoFillValues != null)
            {
                // Same cancellation rule as in the credential constructor: with
                // isLockdownHidePasswordsEnforced true, lockdown hide-passwords tokens are not
                // resolved.
                Action<object, TokenResolverEventArgs> onTokenResolving = (sender, args) =>
                {
                    if (args.TokenData?.PolicyName == RoyalWebConnection.LockdownHidePasswordsPolicyName && isLockdownHidePasswordsEnforced)
                    {
                        args.Cancel = true;
                    }
                };

                for (var i = 0; i < autoFillValues.Length; i++)
                {
                    var autoFillValue = autoFillValues[i];

                    try
                    {
                        // Any exception from parsing, resolving or reserializing skips only this
                        // entry; the remaining entries are still processed.
                        var autoFillElement = AutoFillElement.FromJson(autoFillValue);
                        autoFillElement.ReplacementValue = autoFillElement.ReplacementValue
                            .ResolveTokens(connection, effectiveCredInfoAtCurrentDepth, dynamicCredentialSource,
                                effectiveCredInfoAtCurrentDepth, null, null, null, 
                                onTokenResolving, null);

                        autoFillMappingList.Add(autoFillElement.ToJson());
                    }
                    catch
                    {
                        // Deobfuscation failed. Ignore the autofill value
                    }
                }
            }

            // Replaces any earlier mapping array; null input leaves it as an empty array.
            this.AutoFillMapping = autoFillMappingList.ToArray();
        }
    }
}
