/*
 * Holds the outcome of a fill scan reported by the browser: a flag for whether all fields were
 * found, plus the scanned elements with their result states. Success folds the per-element states
 * into one verdict. FromJson decodes the browser's JSON and retries through
 * AutoFillResultWithBrokenJson when the mappings arrive as a JSON string embedded in the outer
 * JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LorroFen.BrowserExtensions
{
    public class AutoFillResult
    {
        private bool _allFieldsFound = false;
        private AutoFillElement[] _autoFillMappings;

        [JsonProperty]
        public bool AllFieldsFound
        {
            get { return this._allFieldsFound; }
            set { this._allFieldsFound = value; }
        }

        [JsonProperty]
        public AutoFillElement[] AutoFillMappings
        {
            get { return this._autoFillMappings; }
            set { this._autoFillMappings = value; }
        }

        public bool Success
        {
            get
            {
                // Label elements are ignored. success is rewritten for every other element, so it
                // reflects the last one examined: Found sets it, anything else clears it, and a
                // Click element that is not Clickable clears it as well. An element in any other
                // mode that was not found stops the loop, unless a Focus element came earlier. Any
                // Focus element, or any Clickable Click element, makes the whole result succeed.
                // Example: [ReplaceValue Found, ReplaceValue not found] breaks on the second
                // element and returns false, while putting a Focus element first makes the same
                // list return true.
                bool success = false;
                bool anyFocused = false;
                bool anyClicked = false;

                if (this.AutoFillMappings != null)
                {
                    foreach (var afe in this.AutoFillMappings)
                    {
                        if (afe.Mode == AutoFillMode.UnselectableLabel)
                        {
                            continue;
                        }

                        AutoFillResultStates afrs = afe.Result;

                        if (afrs == AutoFillResultStates.Found)
                        {
                            success = true;
                        }
                        else
                        {
                            success = false;
                        }

                        if (afe.Mode == AutoFillMode.Focus)
                        {
                            anyFocused = true;
                        }
                        else if (afe.Mode == AutoFillMode.Click)
                        {
                            if (afe.Result == AutoFillResultStates.Clickable)
                            {
                                anyClicked = true;
                            }
                            else
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            if (!anyFocused)
                            {
                                if (!success)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                return success || anyFocused || anyClicked;
            }
        }

        /// <summary>
        /// Decode the result of a JSON string returned from the browser.
        /// If the standard deserializer fails, try again with the fallback
        /// deserializer.
        /// </summary>
        /// <returns>An AutoFillResult containing the scan results</returns>
        /// <param name="json">The JSON string to decode.</param>
        public static AutoFillResult FromJson(string json)
        {
            AutoFillResult result = null;

            // Any exception from the standard decode triggers the fallback. If the fallback also
            // throws, that exception leaves this method.
            try
            {
                result = JsonConvert.DeserializeObject<AutoFillResult>(json);
            }
            catch (Exception)
            {
                // Fallback mode
                result = AutoFillResultWithBrokenJson.FromJson(json);
            }

            return result;
        }
    }
}
