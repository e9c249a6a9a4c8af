/*
 * Turns one dynamic folder into a JSON export document. The constructor fixes the folder, and
 * callers then set the optional name, indentation and include and anonymize flags. Export builds a
 * document whose single root object is the folder and serializes it. Script interpreters, script
 * contents, description and notes are copied only when non-empty, and description, notes and
 * custom properties only when their flags are on, so unset values are left out rather than written
 * as empty.
 */
using System;
using System.Collections.Generic;
using CytaTro.Utils;
using TaltaBex;

namespace QuasaVan.Document
{
    public class QuasaVanDynamicFolderExporter
    {
        #region Constants
        /// <summary>
        /// Serves as the document name of every export, and as the object name when neither the
        /// export name nor the folder name is set.
        /// </summary>
        private const string TAG = "Dynamic Folder Export";
        #endregion

        #region Constants
        public const string FILE_EXTENSION = "rdfe";
        #endregion

        #region Variables

        private RoyalDynamicFolder dynamicFolder;
        /// <summary>
        /// Passed straight to Serialize by Export; defaults to false.
        /// </summary>
        private bool indented = false;
        /// <summary>
        /// When non-empty, overrides the folder's own name for the exported object.
        /// </summary>
        private string name;

        private bool _includeDescription;
        private bool _includeNotes;
        private bool _includeCustomProperties;
        /// <summary>
        /// Takes effect only when IncludeCustomProperties is also set, because it is read only
        /// inside that branch.
        /// </summary>
        private bool _anonymizeCustomProperties;
        #endregion

        #region Properties

        public RoyalDynamicFolder DynamicFolder
        {
            get
            {
                return dynamicFolder;
            }
            set
            {
                dynamicFolder = value;
            }
        }

        public bool Indented
        {
            get
            {
                return indented;
            }
            set
            {
                indented = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public bool IncludeDescription
        {
            get
            {
                return this._includeDescription;
            }
            set
            {
                this._includeDescription = value;
            }
        }

        public bool IncludeNotes
        {
            get
            {
                return this._includeNotes;
            }
            set
            {
                this._includeNotes = value;
            }
        }

        public bool IncludeCustomProperties
        {
            get
            {
                return this._includeCustomProperties;
            }
            set
            {
                this._includeCustomProperties = value;
            }
        }

        public bool AnonymizeCustomProperties
        {
            get
            {
                return this._anonymizeCustomProperties;
            }
            set
            {
                this._anonymizeCustomProperties = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A null folder throws here, before any export can run, so GetJSONDocument reads the
        /// folder's properties without null checks.
        /// </summary>
        public QuasaVanDynamicFolderExporter(RoyalDynamicFolder dynamicFolder)
        {
            if (dynamicFolder == null)
            {
                throw new ArgumentNullException("Can not export a null dynamicFolder");
            }

            DynamicFolder = dynamicFolder;
        }

        #endregion

        /// <summary>
        /// Each call rebuilds the document from the folder's current state and the current flags,
        /// so settings changed between calls show up in the next export.
        /// </summary>
        public string Export()
        {
            return GetJSONDocument().Serialize(Indented);
        }

        /// <summary>
        /// Only reads from the folder and the exporter's settings and changes neither, so repeated
        /// calls give the same document for unchanged input.
        /// </summary>
        private QuasaVanDocument GetJSONDocument()
        {
            QuasaVanObject jsonObject = new QuasaVanObject();
            jsonObject.Type = QuasaVanObjectTypes.DynamicFolder;

            // Decide our name, if the export name property is set we use it,
            // otherwise we will use the dynamicFolder's name

            string name = string.IsNullOrEmpty(Name) ? DynamicFolder.Name : Name;

            // Example: with an empty Name and a folder named "Servers" the object is named
            // "Servers"; when both are empty it is named TAG.
            jsonObject.Name = string.IsNullOrEmpty(name) ? TAG : name;

            string script = DynamicFolder.ScriptInterpreter;

            if (!string.IsNullOrEmpty(script))
            {
                jsonObject.ScriptInterpreter = script;
            }

            string dynamicCredentialScriptInterpreter = DynamicFolder.DynamicCredentialScriptInterpreter;

            if (!string.IsNullOrEmpty(dynamicCredentialScriptInterpreter))
            {
                jsonObject.DynamicCredentialScriptInterpreter = dynamicCredentialScriptInterpreter;
            }

            string dynamicScriptContent = DynamicFolder.ScriptContent;

            if (!string.IsNullOrEmpty(dynamicScriptContent))
            {
                jsonObject.Script = dynamicScriptContent;
            }

            string dynamicCredentialScriptContent = DynamicFolder.DynamicCredentialScriptContent;

            if (!string.IsNullOrEmpty(dynamicCredentialScriptContent))
            {
                jsonObject.DynamicCredentialScript = dynamicCredentialScriptContent;
            }

            if (this.IncludeDescription)
            {
                string description = DynamicFolder.Description;

                if (!string.IsNullOrEmpty(description))
                {
                    jsonObject.Description = description;
                }
            }

            if (this.IncludeNotes)
            {
                string notes = DynamicFolder.Notes;
                if (!string.IsNullOrEmpty(notes))
                {
                    jsonObject.Notes = notes;
                }
            }

            if (this.IncludeCustomProperties)
            {
                // Every property is exported in list order with its name and type kept; only its
                // value can be blanked. An anonymized export therefore still lists every property.
                List<RoyalCustomProperty> tagProperties = DynamicFolder.CustomPropertiesList;
                List<QuasaVanCustomProperty> jsonTagProperties = new List<QuasaVanCustomProperty>();

                foreach (RoyalCustomProperty customProperty in tagProperties)
                {
                    string typeString, valueString;
                    QuasaVanCustomPropertyTypes type;
                    string customPropertyName;

                    typeString = customProperty.Type;
                    customPropertyName = customProperty.Name;
                    // The type string is mapped once, and the result drives both the header check
                    // and the anonymization check below, as well as the exported Type.
                    type = typeString.ToQuasaVanCustomPropertyType();

                    // Always serialize Headers to ensure they are not lost (headers don't have a value until the user edits them
                    if (type == QuasaVanCustomPropertyTypes.Header)
                    {
                        valueString = string.Empty;
                    }
                    else
                    {
                        // A value is blanked only when anonymizing is on and
                        // AnonymizationNeeded returns true for its type. Every other
                        // value keeps its encoded form.
                        if (!this.AnonymizeCustomProperties || !type.AnonymizationNeeded())
                        {
                            valueString = customProperty.EncodedValue;
                        }
                        else
                        {
                            valueString = string.Empty;
                        }
                    }

                    QuasaVanCustomProperty jsonCustomProperty = new QuasaVanCustomProperty
                    {
                        Type = type,
                        Name = customPropertyName,
                        Value = valueString
                    };

                    jsonTagProperties.Add(jsonCustomProperty);
                }

                // An empty custom property list leaves CustomProperties unset instead of writing
                // an empty array.
                if (jsonTagProperties.Count > 0)
                {
                    jsonObject.CustomProperties = jsonTagProperties.ToArray();
                }
            }

            // Wraps the single folder object as the only root-level entry of a document named with
            // TAG.
            QuasaVanDocument document = new QuasaVanDocument();
            document.DocumentName = TAG;
            document.RootLevelObjects = new QuasaVanObject[] { jsonObject };

            return document;
        }
    }
}
