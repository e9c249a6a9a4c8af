/*
 * Describes one field-filling step for a browser page and converts it to and from JSON with
 * Newtonsoft.Json. Each element carries a selector, a replacement value, a mode and a result
 * state. The Selector and ReplacementValue getters turn null into empty strings. The mode is
 * written by its name through Mode_Json, and the stored name through Name_ForSerialization, so the
 * displayed Name with its selector fallback is never written. Static helpers turn an array of
 * per-element JSON strings into a list and back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorroFen.BrowserExtensions
{
    public class AutoFillElement
    {
        private string _elementName;
        private string _elementSelector;
        private string _replacementValue;
        private AutoFillMode _mode;
        private AutoFillResultStates _result;

        [JsonIgnore]
        public AutoFillMode Mode
        {
            get { return this._mode; }
            set { this._mode = value; }
        }

        /// <summary>
        /// Writes the mode by name under the JSON key "Mode". Parsing ignores case. An unknown name
        /// makes TryParse leave afm at the enum's default value, which then replaces the current
        /// mode instead of keeping it.
        /// </summary>
        [JsonProperty("Mode")]
        public string Mode_Json
        {
            get { return this.Mode.ToString (); }
            set
            {
                AutoFillMode afm;
                Enum.TryParse<AutoFillMode> (value, true, out afm);
                this.Mode = afm;
            }
        }

        [JsonIgnore]
        public string Name
        {
            // Falls back to Selector when no name was set, so an element with only a selector
            // still shows something; for example, an empty name with selector "#user" gives
            // "#user". ToString returns this value.
            get
            {
                if (!string.IsNullOrEmpty (this._elementName))
                {
                    return this._elementName;
                }

                return this.Selector;
            }
            set { this._elementName = value == null ? string.Empty : value; }
        }

        [JsonIgnore]
        public string NameForUI
        {
            // Always includes the selector as detail. When no name exists, Constants.UNKNOWN
            // stands in for it instead of repeating the selector as Name does.
            get
            {
                string name = this._elementName;
                string selector = this.Selector;

                if (!string.IsNullOrEmpty (name))
                {
                    return string.Format (Constants.QUOTED_JSON_FIELD_WITH_DETAIL, name, selector);
                }

                return string.Format (Constants.QUOTED_JSON_FIELD_WITH_DETAIL, Constants.UNKNOWN, selector);
            }
        }

        /// <summary>
        /// Writes the raw stored name instead of Name, so the selector fallback is not saved as a
        /// name. Reading goes through Name, which turns null into empty.
        /// </summary>
        [JsonProperty ("Name")]
        public string Name_ForSerialization
        {
            get { return this._elementName; }
            set { this.Name = value; }
        }

        [JsonProperty]
        public string Selector
        {
            get
            {
                string selector = this._elementSelector;
                return selector == null ? string.Empty : selector;
            }
            set { this._elementSelector = value == null ? string.Empty : value; }
        }

        [JsonProperty]
        public string ReplacementValue
        {
            get
            {
                string replacementValue = this._replacementValue;
                return replacementValue == null ? string.Empty : replacementValue;
            }
            set { this._replacementValue = value == null ? string.Empty : value; }
        }

        [JsonProperty]
        public AutoFillResultStates Result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        public AutoFillElement()
        {
            this.Mode = AutoFillMode.ReplaceValue;
            this.Name = string.Empty;
            this.Selector = string.Empty;
            this.ReplacementValue = string.Empty;
        }

        /// <summary>
        /// Builds a label entry. The Selector and ReplacementValue fields stay null, but their
        /// getters report empty strings. Success in AutoFillResult skips elements in this mode.
        /// </summary>
        public AutoFillElement(string labelText)
        {
            this.Mode = AutoFillMode.UnselectableLabel;
            this.Name = labelText;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject (this, Formatting.None);
        }

        public static AutoFillElement FromJson(string json)
        {
            return JsonConvert.DeserializeObject<AutoFillElement>(json);
        }

        /// <summary>
        /// A null array yields an empty list. Null, empty or whitespace entries are skipped rather
        /// than parsed, and each remaining string must hold one element's JSON.
        /// </summary>
        public static List<AutoFillElement> AutoFillElementListFromJsonStringArray(string[] elements)
        {
            List<AutoFillElement> autoFillElements = new List<AutoFillElement>();

            if (elements != null)
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    string element = elements[i];

                    if (!string.IsNullOrWhiteSpace (element))
                    {
                        autoFillElements.Add(FromJson(element));
                    }
                }
            }

            return autoFillElements;
        }

        /// <summary>
        /// Expects a non-null list. Null entries are dropped, so the output can be shorter than the
        /// input.
        /// </summary>
        public static string[] AutoFillElementListToJsonStringArray(List<AutoFillElement> elements)
        {
            List<string> jsonStrings = new List<string>();

            foreach (var element in elements)
            {
                if (element != null)
                {
                    jsonStrings.Add(element.ToJson());
                }
            }

            return jsonStrings.ToArray();
        }

        public override string ToString ()
        {
            return Name;
        }
    }
}
