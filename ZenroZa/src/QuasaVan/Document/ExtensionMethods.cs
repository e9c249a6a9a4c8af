/*
 * Translates between the QuasaVan enumerations and the Royal type names and auto-fill modes
 * through static lookup tables, each with its own fallback for values a table lacks. Object and
 * custom-property types become type-name strings, and custom-property names turn back into enum
 * values. It also answers which property types need anonymization, builds a lookup from external
 * IDs to internal Guids across a folder's children, and converts auto-fill element arrays into the
 * string array that AutoFillElement produces, sending each element's action through
 * ToRoyalAutoFillMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TaltaBex;
using CytaTro.Utils;

using LorroFen.BrowserExtensions;

namespace QuasaVan.Document
{
    /// <summary>
    /// All members are static extension methods over read-only tables that are filled once, when
    /// the class is first used; nothing is written to them afterwards.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Enum values without an entry here make ToRoyalObjectTypeName return an empty string.
        /// Keys must stay distinct, because a collection initializer calls Add, and a repeated key
        /// throws when the class is first touched.
        /// </summary>
        private static readonly Dictionary<QuasaVanObjectTypes, string> ObjectTypeNameMappings = new Dictionary<QuasaVanObjectTypes, string>
        {
            { QuasaVanObjectTypes.Folder,                     "RoyalFolderObjectType"                    },
            { QuasaVanObjectTypes.DynamicFolder,              "RoyalDynamicFolderObjectType"             },
            { QuasaVanObjectTypes.Credential,                 "RoyalCredentialObjectType"                },
            { QuasaVanObjectTypes.DynamicCredential,          "RoyalDynamicCredentialObjectType"         },
            { QuasaVanObjectTypes.ToDo,                       "RoyalToDoObjectType"                      },
            { QuasaVanObjectTypes.Information,                "RoyalInformationObjectType"               },
            { QuasaVanObjectTypes.CommandTask,                "RoyalCommandTaskObjectType"               },
            { QuasaVanObjectTypes.KeySequenceTask,            "RoyalKeyboardShortcutTaskObjectType"      },
            { QuasaVanObjectTypes.SecureGateway,              "RoyalSecureGatewayObjectType"             },
            { QuasaVanObjectTypes.DraroTec,                "DraroTecObjectType"                    },
            { QuasaVanObjectTypes.RemoteDesktopGateway,       "RoyalRemoteDesktopGatewayObjectType"      },
            { QuasaVanObjectTypes.RemoteDesktopConnection,    "RoyalRemoteDesktopConnectionObjectType"   },
            { QuasaVanObjectTypes.TerminalConnection,         "RoyalSSHTerminalConnectionObjectType"     },
            { QuasaVanObjectTypes.WebConnection,              "RoyalWebConnectionObjectType"             },
            { QuasaVanObjectTypes.VNCConnection,              "RoyalVNCConnectionObjectType"             },
            { QuasaVanObjectTypes.FileTransferConnection,     "RoyalFileTransferConnectionObjectType"    },
            { QuasaVanObjectTypes.TeamViewerConnection,       "RoyalTeamViewerConnectionObjectType"      },
            { QuasaVanObjectTypes.ExternalApplicationConnection, "RoyalExternalApplicationConnectionObjectType" },
            { QuasaVanObjectTypes.PerformanceConnection,      "RoyalPerformanceMonitorConnectionObjectType" },
            { QuasaVanObjectTypes.VMwareConnection,           "RoyalVMwareConnectionObjectType"          },
            { QuasaVanObjectTypes.HyperVConnection,           "RoyalHyperVConnectionObjectType"          },
            { QuasaVanObjectTypes.WindowsEventsConnection,    "RoyalWindowsEventLogConnectionObjectType" },
            { QuasaVanObjectTypes.WindowsServicesConnection,  "RoyalWindowsServiceConnectionObjectType"  },
            { QuasaVanObjectTypes.WindowsProcessesConnection, "RoyalWindowsProcessConnectionObjectType"  },
            { QuasaVanObjectTypes.TerminalServicesConnection, "RoyalWindowsSessionConnectionObjectType"  },
            { QuasaVanObjectTypes.PowerShellConnection,       "RoyalPowerShellConnectionObjectType"      },
        };
        
        /// <summary>
        /// This is the forward table for ToRoyalCustomPropertyTypeName; values missing from it come
        /// back as an empty string.
        /// </summary>
        private static readonly Dictionary<QuasaVanCustomPropertyTypes, string> CustomPropertyTypeNamesMapping = new Dictionary<QuasaVanCustomPropertyTypes, string>
        {
            { QuasaVanCustomPropertyTypes.Text,        "RoyalRegularPropertyType"  },
            { QuasaVanCustomPropertyTypes.Protected,   "RoyalProtectedPropertyType"},
            { QuasaVanCustomPropertyTypes.URL,         "RoyalURLPropertyType"      },
            { QuasaVanCustomPropertyTypes.Email,       "RoyalEmailPropertyType"    },
            { QuasaVanCustomPropertyTypes.Address,     "RoyalAddressPropertyType"  },
            { QuasaVanCustomPropertyTypes.Phone,       "RoyalPhonePropertyType"    },
            { QuasaVanCustomPropertyTypes.Date,        "RoyalDatePropertyType"     },
            { QuasaVanCustomPropertyTypes.YesNo,       "RoyalYesNoPropertyType"    },
            { QuasaVanCustomPropertyTypes.Header,      "RoyalSpecialURLPropertyType" },
        };
        
        /// <summary>
        /// Several names map to Header, so this table is not the exact inverse of
        /// CustomPropertyTypeNamesMapping. Converting back only ever yields
        /// "RoyalSpecialURLPropertyType".
        /// </summary>
        private static readonly Dictionary<string, QuasaVanCustomPropertyTypes> CustomPropertyTypesMapping = new Dictionary<string, QuasaVanCustomPropertyTypes>
        {
            { "RoyalRegularPropertyType",     QuasaVanCustomPropertyTypes.Text },
            { "RoyalProtectedPropertyType",   QuasaVanCustomPropertyTypes.Protected },
            { "RoyalURLPropertyType",         QuasaVanCustomPropertyTypes.URL },
            { "RoyalEmailPropertyType",       QuasaVanCustomPropertyTypes.Email },
            { "RoyalAddressPropertyType",     QuasaVanCustomPropertyTypes.Address },
            { "RoyalPhonePropertyType",       QuasaVanCustomPropertyTypes.Phone },
            { "RoyalDatePropertyType",        QuasaVanCustomPropertyTypes.Date },
            { "RoyalYesNoPropertyType",       QuasaVanCustomPropertyTypes.YesNo },
            { "RoyalHeaderPropertyType",       QuasaVanCustomPropertyTypes.Header },
            
            { "RoyalSpecialURLPropertyType", QuasaVanCustomPropertyTypes.Header },

            { RoyalCustomProperty.TYPE_STRING,          QuasaVanCustomPropertyTypes.Text },
            { RoyalCustomProperty.TYPE_ENCRYPTEDSTRING, QuasaVanCustomPropertyTypes.Protected },
            { RoyalCustomProperty.TYPE_URL,             QuasaVanCustomPropertyTypes.URL },
            { RoyalCustomProperty.TYPE_EMAIL,           QuasaVanCustomPropertyTypes.Email },
            { RoyalCustomProperty.TYPE_ADDRESS,         QuasaVanCustomPropertyTypes.Address },
            { RoyalCustomProperty.TYPE_PHONE,           QuasaVanCustomPropertyTypes.Phone },
            { RoyalCustomProperty.TYPE_DATE,            QuasaVanCustomPropertyTypes.Date },
            { RoyalCustomProperty.TYPE_BOOLEAN,         QuasaVanCustomPropertyTypes.YesNo },
            { RoyalCustomProperty.TYPE_HEADER,          QuasaVanCustomPropertyTypes.Header },
        };

        /// <summary>
        /// Only three actions are listed; ToRoyalAutoFillMode sends any other action to
        /// ReplaceValue, the same mode that Fill gets.
        /// </summary>
        private static readonly Dictionary<QuasaVanAutoFillElementActions, AutoFillMode> AutoFillModesMapping = new Dictionary<QuasaVanAutoFillElementActions, AutoFillMode>
        {
            { QuasaVanAutoFillElementActions.Focus, AutoFillMode.Focus               },
            { QuasaVanAutoFillElementActions.Click, AutoFillMode.Click               },
            { QuasaVanAutoFillElementActions.Fill,  AutoFillMode.ReplaceValue        },
        };
        
        /// <summary>
        /// Date, YesNo and Header are left out, so AnonymizationNeeded returns false for them.
        /// Lookup is a linear Contains over these six entries.
        /// </summary>
        private static readonly IEnumerable<QuasaVanCustomPropertyTypes> AnonymizationNeededForCustomPropertyTypes = new QuasaVanCustomPropertyTypes[]
        {
            QuasaVanCustomPropertyTypes.Address,
            QuasaVanCustomPropertyTypes.Email,
            QuasaVanCustomPropertyTypes.Phone,
            QuasaVanCustomPropertyTypes.Protected,
            QuasaVanCustomPropertyTypes.Text,
            QuasaVanCustomPropertyTypes.URL,
        };

        /// <summary>
        /// For example, Folder gives "RoyalFolderObjectType", while a value with no table entry
        /// gives string.Empty rather than null or an exception.
        /// </summary>
        public static string ToRoyalObjectTypeName(this QuasaVanObjectTypes jsonObjectType)
        {
            if (ObjectTypeNameMappings.TryGetValue(jsonObjectType, out string objectTypeName))
            {
                return objectTypeName;
            }

            return string.Empty;
        }

        public static string ToRoyalCustomPropertyTypeName(this QuasaVanCustomPropertyTypes jsonCustomPropertyType)
        {
            if (CustomPropertyTypeNamesMapping.TryGetValue(jsonCustomPropertyType, out string nameStr))
            {
                return nameStr;
            }
            
            return string.Empty;
        }
        
        /// <summary>
        /// Accepts both the Royal*PropertyType names and the RoyalCustomProperty.TYPE_* constants,
        /// because both sets are keys in CustomPropertyTypesMapping. The match is exact and
        /// case-sensitive under the default string comparer.
        /// </summary>
        public static QuasaVanCustomPropertyTypes ToQuasaVanCustomPropertyType(this string royalCustomPropertyTypeName)
        {
            // Null, empty or whitespace-only input such as "  " is treated as Text without a
            // lookup.
            if (string.IsNullOrWhiteSpace(royalCustomPropertyTypeName))
            {
                return QuasaVanCustomPropertyTypes.Text;
            }

            if (CustomPropertyTypesMapping.TryGetValue(royalCustomPropertyTypeName, out QuasaVanCustomPropertyTypes jsonResult))
            {
                return jsonResult;
            }
            
            // Any unknown name also falls back to Text, so callers never get an error for an
            // unrecognised type.
            return QuasaVanCustomPropertyTypes.Text;
        }

        /// <summary>
        /// For example, Email returns true and Date returns false.
        /// </summary>
        public static bool AnonymizationNeeded(this QuasaVanCustomPropertyTypes customPropertyTypes)
        {
            return AnonymizationNeededForCustomPropertyTypes.Contains(customPropertyTypes);
        }

        /// <summary>
        /// Builds a dictionary from each child's ExternalID to its ID, taking the children that
        /// GetChildren returns for ObjectScopes.ExternalIDs. Children with a null or empty external
        /// ID are skipped.
        /// </summary>
        public static Dictionary<string, Guid> GetExternalToInternalIDMapping(this RoyalFolder folder)
        {
            Dictionary<string, Guid> mapping = new Dictionary<string, Guid>();

            foreach (RoyalBase child in folder.GetChildren(true, ObjectScopes.ExternalIDs))
            {
                string externalID = child.ExternalID;
                if (string.IsNullOrEmpty(externalID))
                {
                    continue;
                }
                 
                Guid internalID = child.ID;

                // The indexer overwrites instead of throwing, so if two children share an external
                // ID, the one enumerated last wins.
                mapping[externalID] = internalID;
            }
            
            return mapping;
        }

        /// <summary>
        /// Falls back to ReplaceValue for any action missing from AutoFillModesMapping.
        /// </summary>
        public static AutoFillMode ToRoyalAutoFillMode(this QuasaVanAutoFillElementActions jsonAutoFillElementAction)
        {
            if (AutoFillModesMapping.TryGetValue(jsonAutoFillElementAction, out AutoFillMode autoFillMode))
            {
                return autoFillMode;
            }
            
            return AutoFillMode.ReplaceValue;
        }
        
        /// <summary>
        /// A null array throws when its Length is read. An empty array gives an empty list to the
        /// converter. Output order follows the input order.
        /// </summary>
        public static string[] ToRoyalAutoFillMappings(this QuasaVanAutoFillElement[] jsonAutoFillElements)
        {
            List<AutoFillElement> autoFillElements = new List<AutoFillElement>();
            
            for (int i = 0; i < jsonAutoFillElements.Length; i++)
            {
                QuasaVanAutoFillElement jsonElement = jsonAutoFillElements[i];
                
                // Selector and ReplacementValue are copied across unchanged; only Action goes
                // through a mapping.
                AutoFillElement autoFillElement = new AutoFillElement
                {
                    Selector = jsonElement.Selector,
                    Mode = jsonElement.Action.ToRoyalAutoFillMode(),
                    ReplacementValue = jsonElement.ReplacementValue,
                };
                
                autoFillElements.Add(autoFillElement);
            }
            
            return AutoFillElement.AutoFillElementListToJsonStringArray(autoFillElements);
        }
    }
}
