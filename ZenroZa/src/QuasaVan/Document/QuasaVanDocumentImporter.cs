/*
 * Imports a parsed QuasaVanDocument into a destination folder of a store, or into a newly created
 * document, and reports what it did. Import runs two passes over the object tree. The first pass
 * gives each object an internal ID and records external names in ExternalToInternalIDMapping. The
 * second pass creates each store object, places it by its Path, applies common and type-specific
 * settings, and resolves references through that mapping. The
 * DocumentPasswordMatchesStorelPassword flag, set once per Import, decides whether each secret
 * uses its prepared Prep value or its plain value. Properties that cannot be applied are collected
 * in the result rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using CytaTro.Utils;
using TaltaBex;

namespace QuasaVan.Document
{
	/// <summary>
	/// Imports a parsed QuasaVanDocument into a folder of a DallaRex. It maps external names
	/// to internal IDs, rebuilds folder paths, reuses pre-encrypted secrets when the document
	/// passwords match, and collects properties it cannot apply instead of throwing.
	/// </summary>
	public class QuasaVanDocumentImporter
	{
		/// <summary>
		/// The parsed document being imported. Import reads and clears its
		/// DocumentPasswordUsedForEncryptionOfPreparedValues, so the document carries state from
		/// one Import into the next.
		/// </summary>
		public QuasaVanDocument Document { get; private set; }
		/// <summary>
		/// Maps external names to IDs known from earlier imports, keyed by external name. The first
		/// pass reads it only for names that are not usable as free GUIDs, and nothing in this
		/// class writes to it.
		/// </summary>
		public Dictionary<string, Guid> ExistingExternalToInternalIDMapping { get; private set; }

		/// <summary>
		/// External names seen in the current Import, used to reject a second object with the same
		/// name. Import creates it, so it stays null until Import runs.
		/// </summary>
		HashSet<string> ExternalNamesAlreadyKnown = null;
		/// <summary>
		/// Maps every external name in the document to the internal ID chosen in the first pass.
		/// The second pass resolves credential, task, gateway and endpoint references through it.
		/// Import recreates it on each call.
		/// </summary>
		Dictionary<string, Guid> ExternalToInternalIDMapping = null;

		/// <summary>
		/// True when the target document's password equals the password the document's prepared
		/// values were encrypted with. Every Configure and Apply method checks it before it copies
		/// a Prep value as already encrypted. Otherwise it falls back to the plain value.
		/// </summary>
		bool DocumentPasswordMatchesStorelPassword = false;

		/// <summary>
		/// Rejects a null document. A null mapping becomes an empty dictionary, so later lookups
		/// never need a null check.
		/// </summary>
		public QuasaVanDocumentImporter(QuasaVanDocument document, Dictionary<string, Guid> existingExternalToInternalIDMapping)
		{
			if (document == null) { throw new ArgumentNullException(nameof(document)); }

			Document = document;
			if (existingExternalToInternalIDMapping == null) { existingExternalToInternalIDMapping = new Dictionary<string, Guid>(); }
			ExistingExternalToInternalIDMapping = existingExternalToInternalIDMapping;
		}


		/// <summary>
		/// Parses JSON into a document without touching any store; no password preparation happens
		/// here.
		/// </summary>
		public static QuasaVanDocument Deserialize(string json)
		{
			return QuasaVanDocument.DeserializeFromJSON(json);
		}

		/// <summary>
		/// Parses the JSON, then runs DocumentPasswordEncryptor against targetDocument before
		/// returning. A document prepared this way can later have its Prep values reused by Import,
		/// if the target's password still matches.
		/// </summary>
		public static QuasaVanDocument DeserializeAndPrepareForImport(string json, DallaRex targetDocument)
		{
			if (targetDocument == null) { throw new ArgumentNullException(nameof(targetDocument)); }

			QuasaVanDocument result = Deserialize(json);
			new DocumentPasswordEncryptor(result, targetDocument).EncryptAllPasswords();

			return result;
		}

		/// <summary>
		/// Imports into destinationFolder and returns the top-level IDs, the accepted generic
		/// property names and the collected non-fatal errors. The folder must belong to a document
		/// and a store, or it throws. A duplicate external name also throws. That check happens in
		/// the first pass, before any store object is created.
		/// </summary>
		public QuasaVanDocumentImportResult Import(RoyalFolder destinationFolder)
		{
			if (destinationFolder == null) { throw new ArgumentNullException(nameof(destinationFolder)); }

			DallaRex destinationDocument = destinationFolder.Document;
			if (destinationDocument == null) { throw new Exception(RR.QuasaVanDocumentImporter_ErrorMissingDestinationDocument); }

			RoyalStore store = destinationFolder.Store;
			if (store == null) { throw new Exception(RR.QuasaVanDocumentImporter_ErrorMissingDestinationStore); }


			// Fresh collections per call, so names and IDs from an earlier Import on the same
			// instance do not count as duplicates or resolve references.
			ExternalNamesAlreadyKnown = new HashSet<string>();
			ExternalToInternalIDMapping = new Dictionary<string, Guid>();

			DallaRex targetDocument = destinationDocument;
			// Compares the target document's password with the one used for the prepared values.
			// The result governs every secret written below.
			DocumentPasswordMatchesStorelPassword = (targetDocument.Password == Document.DocumentPasswordUsedForEncryptionOfPreparedValues);
			// Clearing the value after the comparison means a later Import of the same document
			// object compares the target password with null.
			Document.DocumentPasswordUsedForEncryptionOfPreparedValues = null;

			QuasaVanObject[] r_rootJSONObjects = this.Document.RootLevelObjects;

			QuasaVanDocumentImportResult result = new QuasaVanDocumentImportResult();
			{
				List<Exception> r_exceptions = new List<Exception>();
				List<string> r_roylPropertyNames = new List<string>();

				// First pass: assigns internal IDs and fills ExternalToInternalIDMapping for the
				// roots and for everything nested in folders. A reference to an object that
				// appears later in the document can then resolve in the second pass.
				this.PerformImportInDepth(store, destinationFolder, r_rootJSONObjects);

				// Second pass: creates and configures the store objects. Both folder arguments
				// start as the destination. The root argument anchors Path lookups, and the
				// current one changes as the recursion descends.
				IEnumerable<Guid> r_idsOfImportedRootObjects = this.PerformImportInDepth(
					store,
					destinationFolder,
					destinationFolder,
					r_rootJSONObjects,
					r_exceptions,
					r_roylPropertyNames
				);

				// Holds only the IDs of the top-level objects. IDs returned by nested recursion
				// are dropped in ConfigureFolder.
				result.IDsOfImportedRootObjects = r_idsOfImportedRootObjects;
				result.IgnoredExceptions = r_exceptions;
				result.RoyalPropertyNames = r_roylPropertyNames;
			}

			return result;
		}

		/// <summary>
		/// Creates a new document in the store, imports into it, then sets its file name and
		/// display flags and attaches it to the result. The new document is passed to Import as the
		/// destination folder, so Import recomputes DocumentPasswordMatchesStorelPassword from the
		/// new document's password.
		/// </summary>
		public QuasaVanDocumentImportResult ImportAsNewDocument(RoyalStore store, string filename)
		{
			this.DocumentPasswordMatchesStorelPassword = false;
			DallaRex document = this.CreateNewDocument(store, filename);
			{
				// Import runs before FileName and the flags are set, and UpdateSavedToDiskStatus
				// runs after all of them.
				QuasaVanDocumentImportResult importResult = this.Import(document);

				document.FileName = filename;
				document.IsExpanded = true;
				document.IsDynamic = true;

				document.UpdateSavedToDiskStatus();

				importResult.ImportedDocument = document;

				return importResult;
			}
		}

		/// <summary>
		/// Creates a document added to the store but not to a parent folder, marks it to be saved
		/// as a new file, names it, and switches its encryption mode.
		/// </summary>
		DallaRex CreateNewDocument(RoyalStore store, string filename)
		{
			DallaRex result = store.CreateNewDocument(isNew: false, addToStore: true, addToParentFolder: false);
			result.SaveOption = RoyalSaveOption.NewFile;

			string name = Document.DocumentName;
			// The name comes from DocumentName first, then the file name without its extension,
			// then a resource default. Example: no DocumentName and filename
			// "C:\exports\servers.json" gives "servers"; both empty gives the default.
			if (string.IsNullOrEmpty(name)) { if (string.IsNullOrEmpty(filename) == false) { name = Path.GetFileNameWithoutExtension(filename); } }
			if (string.IsNullOrEmpty(name)) { name = RR.QuasaVanDocumentImporter_Name; }

			result.Name = name;

			// The mode change comes before ReEncryptPasswords, so the re-encryption uses the new
			// mode.
			result.ChangeEncryptionMode(1);
			result.ReEncryptPasswords();

			return result;
		}


		/// <summary>
		/// First-pass overload: it creates nothing and only fixes InternalID and HasExteralID on
		/// each QuasaVanObject. It recurses only into objects whose Type is Folder. The
		/// currentFolder argument is passed down unchanged and never read.
		/// </summary>
		void PerformImportInDepth(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject[] rootJSONObjects
		)
		{
			if (rootJSONObjects == null) { return; }
			if (rootJSONObjects.Length <= 0) { return; }


			for (int r_index = 0; r_index < rootJSONObjects.Length; r_index++)
			{
				QuasaVanObject r_jsonObject = rootJSONObjects[r_index];

				string r_externalName = r_jsonObject.ExternalName;

				Guid r_ID = Guid.Empty;
				bool r_hasExternalName = (string.IsNullOrEmpty(r_externalName) == false);

				if (r_hasExternalName)
				{
					// Names must be unique across the whole tree, not just among siblings. A
					// repeat aborts the Import with the offending name appended to the message.
					if (ExternalNamesAlreadyKnown.Contains(r_externalName)) { throw new Exception(RR.QuasaVanDocumentImporter_ErrorExternalNameIsNotUnique + r_externalName); }
					ExternalNamesAlreadyKnown.Add(r_externalName);
				}

				// A non-empty GUID that is not already used in the store becomes the object's ID
				// directly. Example: name G, free in the store, gives InternalID G and no external
				// flag. If G is already taken, the object falls to the external-name branch.
				bool r_hasParseableInternalName = (r_hasExternalName && Guid.TryParse(r_externalName, out r_ID) && (r_ID != Guid.Empty));
				bool r_idAlreadyOccupied = r_hasParseableInternalName && (store.GetObjectByID(r_ID, ObjectScopes.AllObjects) != null);
				if (r_hasParseableInternalName && (r_idAlreadyOccupied == false))
				{
					r_jsonObject.InternalID = r_ID;
				}
				else if (r_hasExternalName)
				{
					// Marks the object so that AssignObjectID later stores its name as ExternalID.
					// This covers plain names and GUID-shaped names whose ID is already taken.
					r_jsonObject.HasExteralID = true;

					Guid r_mappedID = Guid.Empty;
					// A name known from a previous import reuses its old ID, but only if no object
					// in the store has that ID now. Otherwise InternalID stays empty and a new
					// GUID is drawn below.
					if (this.GetIDFromExternalNameTestingForInternalName(r_externalName, out r_mappedID))
					{
						bool r_idAlreadyOccupied2 = store.GetObjectByID(r_mappedID, ObjectScopes.AllObjects) != null;
						if (r_idAlreadyOccupied2 == false) { r_jsonObject.InternalID = r_mappedID; }
					}
				}


				// Every object leaves this pass with a non-empty InternalID, named or not.
				if (r_jsonObject.InternalID == Guid.Empty) { r_jsonObject.InternalID = Guid.NewGuid(); }
				// Dictionary.Add would throw on a duplicate key, but the uniqueness check above
				// rules that out. Unnamed objects are never added, so nothing can refer to them by
				// name.
				if (r_hasExternalName) { this.ExternalToInternalIDMapping.Add(r_externalName, r_jsonObject.InternalID); }

				QuasaVanObjectTypes r_jsonObjectType = r_jsonObject.Type;
				if (r_jsonObjectType == QuasaVanObjectTypes.Folder)
				{
					this.PerformImportInDepth(
						store,
						currentFolder,
						r_jsonObject.Children
					);
				}
			}
		}


		/// <summary>
		/// Second-pass overload: creates, places and configures each object, and returns their IDs
		/// in input order. Null or empty input yields an empty list. Errors that are not fatal are
		/// appended to ignoredExceptions, and property names accepted by the generic property
		/// setter are appended to roylPropertyNames.
		/// </summary>
		IEnumerable<Guid> PerformImportInDepth(
			RoyalStore store,
			RoyalFolder rootFolder,
			RoyalFolder currentFolder,
			QuasaVanObject[] rootJSONObjects,
			List<Exception> ignoredExceptions,
			List<string> roylPropertyNames
		)
		{
			List<Guid> r_idsOfImportedRootObjects = new List<Guid>();
			if (rootJSONObjects == null) { return r_idsOfImportedRootObjects; }
			if (rootJSONObjects.Length <= 0) { return r_idsOfImportedRootObjects; }


			for (int r_index = 0; r_index < rootJSONObjects.Length; r_index++)
			{
				QuasaVanObject r_jsonObject = rootJSONObjects[r_index];

				// An object whose type maps to no store type name is recorded as a FormatException
				// and skipped. Its children, which ConfigureFolder would have imported, are
				// skipped with it, though the first pass already reserved their names.
				string r_fullName = r_jsonObject.Type.ToRoyalObjectTypeName();
				if (string.IsNullOrEmpty(r_fullName))
				{
					ignoredExceptions.Add(new FormatException(RR.QuasaVanDocumentImporter_ErrorEmptyObjectName));
					continue;
				}


				// Creates the store object by its type name; it is not yet in any folder.
				RoyalBase r_royalObjectToProcess = store.CreateNewRoyalObjectByName(r_fullName, true);

				// The ID is set before PrepareFolderProperties adds the object to a folder, so it
				// is inserted with its final ID.
				Guid r_id = this.AssignObjectID(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				// Puts the object into the folder given by its Path, or into the current folder.
				// Common properties, custom fields and custom properties follow.
				this.PrepareFolderProperties(store, rootFolder, currentFolder, r_jsonObject, r_royalObjectToProcess);
				this.ApplyCommonProperties(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				this.ApplyCustomFields(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				this.ApplyCustomProperties(store, currentFolder, r_jsonObject, r_royalObjectToProcess);

				// Dynamic folders are tested before plain folders. ReferenceRDSGateways takes a
				// RoyalFolder and is passed a RoyalDynamicFolder, so a dynamic folder is also a
				// RoyalFolder and would otherwise take the RoyalFolder branch. The first matching
				// branch wins. An object matching none gets only the common steps and the generic
				// properties.
				if (r_royalObjectToProcess is RoyalDynamicFolder)
				{
					this.ConfigureDynamicFolder(store, rootFolder, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalFolder)
				{
					this.ConfigureFolder(store, rootFolder, currentFolder, r_jsonObject, r_royalObjectToProcess, ignoredExceptions, roylPropertyNames);
				}
				else if (r_royalObjectToProcess is RoyalDynamicCredential)
				{
					this.ConfigureDynamicCredential(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalCredential)
				{
					this.ConfigureCredential(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalInformation)
				{
					this.ConfigureInformation(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalToDo)
				{
					this.ConfigureToDo(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalTask)
				{
					this.ConfigureTask(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalSecureGateway)
				{
					this.ConfigureSecureGateway(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalManagementEndpoint)
				{
					this.ConfigureManagementEndpoint(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalRDSGateway)
				{
					this.ConfigureRDSGateway(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}
				else if (r_royalObjectToProcess is RoyalConnection)
				{
					this.ConfigureConnection(store, currentFolder, r_jsonObject, r_royalObjectToProcess);
				}

				// Generic name/value properties are applied last. A name that addresses a property
				// already set above replaces that value.
				PlainAttributeProcessing(
					store,
					currentFolder,
					r_jsonObject,
					r_royalObjectToProcess,
					ignoredExceptions,
					roylPropertyNames
				);


				// Recorded even when no property applied; only objects skipped for an empty type
				// name are absent.
				r_idsOfImportedRootObjects.Add(r_id);
			}

			return r_idsOfImportedRootObjects;
		}


		/// <summary>
		/// Splits the object's Path into folder names. Both slash kinds separate components, and
		/// empty pieces are dropped. A leading component equal to either root marker is removed.
		/// Example: "/Servers\\Web/" gives ["Servers", "Web"]. A root marker followed by "Web"
		/// gives ["Web"], and an empty Path gives an empty array.
		/// </summary>
		string[] GetPathComponents(QuasaVanObject jsonObject)
		{
			string r_path = jsonObject.Path;
			if (string.IsNullOrEmpty(r_path)) { return new string[0]; }


			List<string> r_pathComponents = new List<string>();
			r_pathComponents = r_path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList();

			if (r_pathComponents.Count > 0)
			{
				string r_firstPathComponent = r_pathComponents[0];
				// Only the first component is compared with the markers; a marker further along
				// stays as an ordinary folder name.
				if ((r_firstPathComponent == RR.QuasaVanDocumentImporter_DocumentRootMarker) || (r_firstPathComponent == StringResources.Lookup(19168)))
				{
					r_pathComponents.RemoveAt(0);
				}
			}

			return r_pathComponents.ToArray();
		}


		/// <summary>
		/// Adds the object to the folder named by its Path, resolved from rootFolder rather than
		/// currentFolder. Without a Path, the object goes into currentFolder, which places it among
		/// its parent's children.
		/// </summary>
		void PrepareFolderProperties(
			RoyalStore store,
			RoyalFolder rootFolder,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			string[] r_pathComponents = this.GetPathComponents(jsonObject);

			RoyalFolder r_parentFolder = currentFolder;

			// A Path makes placement absolute from the import root even for nested objects. For
			// example, a child of folder "A" with Path "B" lands in root/B, not in A.
			if ((r_pathComponents != null) && (r_pathComponents.Length != 0))
			{
				r_parentFolder = GetOrCreateFolder(
					store,
					rootFolder,
					r_pathComponents
				);
			}

			// A null result from GetOrCreateFolder falls back to the current folder, so the object
			// is always added somewhere.
			if (r_parentFolder == null) { r_parentFolder = currentFolder; }


			r_parentFolder.Add(royalObject, Guid.Empty, false, genealogyUnchanged: true);
		}

		/// <summary>
		/// Walks the path components from rootFolder, reusing an existing folder for each step or
		/// creating one. It returns the folder of the last component, or rootFolder for an empty
		/// array.
		/// </summary>
		RoyalFolder GetOrCreateFolder(
			RoyalStore store,
			RoyalFolder rootFolder,
			string[] pathComponents
		)
		{
			RoyalFolder result = rootFolder;

			for (int r_index = 0; r_index < pathComponents.Length; r_index++)
			{
				string r_currentName = pathComponents[r_index];
				// Joins the first index + 1 components with the default separator. Example:
				// ["A","B","C"] at index 1 gives "A" + separator + "B", which must end the
				// candidate's full path.
				string r_currentPath = string.Join(RR.QuasaVanDocumentImporter_DefaultSeperator, pathComponents, 0, r_index + 1);

				// The search covers all nested folders, not just direct children. The name and
				// path-suffix test below keeps it to the intended position.
				List<RoyalFolder> r_folders = result.GetRoyalObject<RoyalFolder>(ObjectScopes.IncludingSubObjects);

				RoyalFolder r_currentFolder = null;
				if (r_folders != null)
				{
					// The first folder whose name matches and whose full path ends with the
					// partial path is reused. The comparison is culture-invariant and
					// case-sensitive.
					r_currentFolder = r_folders.FirstOrDefault((f) => (f.Name == r_currentName) && f.GetPath(RoyalBase.PathTypes.FullPath).EndsWith(r_currentPath, StringComparison.InvariantCulture));
				}

				if (r_currentFolder == null)
				{
					// A missing folder is created with the type name from the resource. It is
					// added to the current level before being named, and the walk continues inside
					// it.
					r_currentFolder = store.CreateNewRoyalObjectByName(RR.QuasaVanDocumentImporter_DynamicFolderName, true) as RoyalFolder;

					result.Add(r_currentFolder, Guid.Empty, false, genealogyUnchanged: true);
					r_currentFolder.Name = r_currentName;
				}

				result = r_currentFolder;
			}


			return result;
		}


		/// <summary>
		/// Stores the external name as ExternalID when the first pass flagged it. It then applies
		/// InternalID unless another object in the store already holds that ID. The returned ID is
		/// whatever the object ends up with.
		/// </summary>
		Guid AssignObjectID(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			if (jsonObject.HasExteralID)
			{
				royalObject.ExternalID = jsonObject.ExternalName;
			}

			// The occupancy check runs again because the first pass only checked the store at that
			// time. If the ID is taken now, the object keeps the ID it was created with.
			Guid r_internalID = jsonObject.InternalID;
			if (r_internalID != Guid.Empty)
			{
				bool r_idAlreadyOccupied = store.GetObjectByID(r_internalID, ObjectScopes.AllObjects) != null;
				if (r_idAlreadyOccupied == false) { royalObject.ID = r_internalID; }
			}

			return royalObject.ID;
		}

		/// <summary>
		/// Resolves a reference value from the document to a GUID. The current import's name
		/// mapping comes first; if that fails, the value is parsed as a GUID. Example: object named
		/// G had its ID taken and received N, so a reference "G" resolves to N through the mapping
		/// rather than parsing to G. A value that is neither mapped nor a GUID returns false.
		/// </summary>
		bool GetIDFromJSONValueTestingForExternalName(string value, out Guid result)
		{
			Guid r_result = Guid.Empty;

			bool r_containsNoValidID = string.IsNullOrEmpty(value);
			if (r_containsNoValidID) { result = r_result; return false; }


			// A mapped name counts only if its ID is non-empty. On failure the out value is
			// overwritten by the parse below.
			bool r_containedExternalName = ExternalToInternalIDMapping.TryGetValue(value, out result) && (result != Guid.Empty);
			if (r_containedExternalName) { return true; }

			bool r_valueIsInternalID = Guid.TryParse(value, out result);
			if (r_valueIsInternalID) { return true; }


			return false;
		}

		/// <summary>
		/// Looks up a name in the mapping from earlier imports. It returns true only when the name
		/// is present with a non-empty ID; otherwise the result is Guid.Empty and false.
		/// </summary>
		bool GetIDFromExternalNameTestingForInternalName(string value, out Guid result)
		{
			Guid r_result = Guid.Empty;

			bool r_containsNoValidID = string.IsNullOrEmpty(value);
			if (r_containsNoValidID) { result = r_result; return false; }


			bool r_containedExternalName = ExistingExternalToInternalIDMapping.TryGetValue(value, out result);

			// TryGetValue leaves Guid.Empty for a missing key, so this test also covers names that
			// are not present.
			bool r_idWasParsedInExternalMap = (result != Guid.Empty);
			if (r_idWasParsedInExternalMap == false) { result = r_result; return false; }


			return r_containedExternalName;
		}

		/// <summary>
		/// Copies name, description, favorite, color, icon and notes. Name and Favorite are always
		/// overwritten. The other fields are set only when the document gives a non-empty value,
		/// leaving the new object's defaults in place otherwise.
		/// </summary>
		void ApplyCommonProperties(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			royalObject.Name = jsonObject.Name;

			if (string.IsNullOrEmpty(jsonObject.Description) == false) { royalObject.Description = jsonObject.Description; }

			royalObject.Favorite = jsonObject.IsFavorite;

			// When the object inherits its color, any explicit color in the document is ignored.
			// Otherwise the trimmed color is applied only if it matches the validation pattern,
			// and an invalid color is dropped without an error.
			if (jsonObject.ColorFromParent)
			{
				royalObject.ColorFromParent = true;
			}
			else
			{
				royalObject.ColorFromParent = false;

				string r_color = jsonObject.Color;
				if (string.IsNullOrEmpty(r_color) == false)
				{
					r_color = r_color.Trim();
					if (IsValidColor(r_color)) { royalObject.Color = r_color; }
				}
			}

			if (string.IsNullOrEmpty(jsonObject.IconName) == false) { royalObject.CustomImageName = jsonObject.IconName; }

			// Setting a note also turns off note inheritance; without a note, inheritance keeps
			// the object's default.
			if (string.IsNullOrEmpty(jsonObject.Notes) == false)
			{
				royalObject.NotesFromParent = false;
				royalObject.Notes = jsonObject.Notes;
			}
		}

		/// <summary>
		/// Matches the color against a pattern loaded from string resources; any match anywhere in
		/// the string counts.
		/// </summary>
		static bool IsValidColor(string color)
		{
			return Regex.Match(color, StringResources.Lookup(19184)).Success;
		}

		/// <summary>
		/// Plain fields 1–10 are set as given. Fields 11–20 may take their prepared encrypted form.
		/// </summary>
		void ApplyCustomFields(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			this.ApplyPlainCustomFields(store, currentFolder, jsonObject, royalObject);
			this.ApplyEncryptedCustomFields(store, currentFolder, jsonObject, royalObject);
		}

		/// <summary>
		/// Each non-empty field turns off inheritance for that field before setting the value. An
		/// empty field leaves both the value and its inheritance state untouched.
		/// </summary>
		void ApplyPlainCustomFields(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			if (string.IsNullOrEmpty(jsonObject.CustomField1) == false)
			{
				royalObject.CustomField1FromParent = false;
				royalObject.CustomField1 = jsonObject.CustomField1;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField2) == false)
			{
				royalObject.CustomField2FromParent = false;
				royalObject.CustomField2 = jsonObject.CustomField2;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField3) == false)
			{
				royalObject.CustomField3FromParent = false;
				royalObject.CustomField3 = jsonObject.CustomField3;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField4) == false)
			{
				royalObject.CustomField4FromParent = false;
				royalObject.CustomField4 = jsonObject.CustomField4;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField5) == false)
			{
				royalObject.CustomField5FromParent = false;
				royalObject.CustomField5 = jsonObject.CustomField5;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField6) == false)
			{
				royalObject.CustomField6FromParent = false;
				royalObject.CustomField6 = jsonObject.CustomField6;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField7) == false)
			{
				royalObject.CustomField7FromParent = false;
				royalObject.CustomField7 = jsonObject.CustomField7;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField8) == false)
			{
				royalObject.CustomField8FromParent = false;
				royalObject.CustomField8 = jsonObject.CustomField8;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField9) == false)
			{
				royalObject.CustomField9FromParent = false;
				royalObject.CustomField9 = jsonObject.CustomField9;
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField10) == false)
			{
				royalObject.CustomField10FromParent = false;
				royalObject.CustomField10 = jsonObject.CustomField10;
			}
		}

		/// <summary>
		/// Fields 11–20 carry secrets. Each non-empty field turns off inheritance, then takes its
		/// prepared value when the passwords matched and that value is non-empty, or else the plain
		/// value. Example: CustomField13 "x" with PrepCustomField13 empty uses "x" even when the
		/// passwords match.
		/// </summary>
		void ApplyEncryptedCustomFields(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			// Read once, since the flag is fixed for the whole Import.
			bool r_preEncrypted = this.DocumentPasswordMatchesStorelPassword;

			if (string.IsNullOrEmpty(jsonObject.CustomField11) == false)
			{
				royalObject.CustomField11FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField11) == false)) { royalObject.CustomField11_AlreadyEncrypted = jsonObject.PrepCustomField11; }
				else { royalObject.CustomField11 = jsonObject.CustomField11; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField12) == false)
			{
				royalObject.CustomField12FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField12) == false)) { royalObject.CustomField12_AlreadyEncrypted = jsonObject.PrepCustomField12; }
				else { royalObject.CustomField12 = jsonObject.CustomField12; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField13) == false)
			{
				royalObject.CustomField13FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField13) == false)) { royalObject.CustomField13_AlreadyEncrypted = jsonObject.PrepCustomField13; }
				else { royalObject.CustomField13 = jsonObject.CustomField13; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField14) == false)
			{
				royalObject.CustomField14FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField14) == false)) { royalObject.CustomField14_AlreadyEncrypted = jsonObject.PrepCustomField14; }
				else { royalObject.CustomField14 = jsonObject.CustomField14; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField15) == false)
			{
				royalObject.CustomField15FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField15) == false)) { royalObject.CustomField15_AlreadyEncrypted = jsonObject.PrepCustomField15; }
				else { royalObject.CustomField15 = jsonObject.CustomField15; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField16) == false)
			{
				royalObject.CustomField16FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField16) == false)) { royalObject.CustomField16_AlreadyEncrypted = jsonObject.PrepCustomField16; }
				else { royalObject.CustomField16 = jsonObject.CustomField16; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField17) == false)
			{
				royalObject.CustomField17FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField17) == false)) { royalObject.CustomField17_AlreadyEncrypted = jsonObject.PrepCustomField17; }
				else { royalObject.CustomField17 = jsonObject.CustomField17; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField18) == false)
			{
				royalObject.CustomField18FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField18) == false)) { royalObject.CustomField18_AlreadyEncrypted = jsonObject.PrepCustomField18; }
				else { royalObject.CustomField18 = jsonObject.CustomField18; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField19) == false)
			{
				royalObject.CustomField19FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField19) == false)) { royalObject.CustomField19_AlreadyEncrypted = jsonObject.PrepCustomField19; }
				else { royalObject.CustomField19 = jsonObject.CustomField19; }
			}

			if (string.IsNullOrEmpty(jsonObject.CustomField20) == false)
			{
				royalObject.CustomField20FromParent = false;
				if (r_preEncrypted && (string.IsNullOrEmpty(jsonObject.PrepCustomField20) == false)) { royalObject.CustomField20_AlreadyEncrypted = jsonObject.PrepCustomField20; }
				else { royalObject.CustomField20 = jsonObject.CustomField20; }
			}
		}

		/// <summary>
		/// Applies each name/value pair through SetPropertyValueByName. Accepted names are
		/// collected for the result, and each rejected name becomes a formatted exception in
		/// ignoredExceptions. A rejection never stops the loop. A null or empty dictionary does
		/// nothing.
		/// </summary>
		void PlainAttributeProcessing(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject,
			List<Exception> ignoredExceptions,
			List<string> roylPropertyNames
		)
		{
			if (jsonObject.Properties == null) { return; }
			if (jsonObject.Properties.Count <= 0) { return; }

			foreach (KeyValuePair<string, string> r_property in jsonObject.Properties)
			{
				string r_propertyName = r_property.Key;
				string r_propertyValue = r_property.Value;

				if (royalObject.SetPropertyValueByName(r_propertyName, r_propertyValue))
				{
					roylPropertyNames.Add(r_propertyName);
				}
				else
				{
					ignoredExceptions.Add(new Exception(string.Format(StringResources.Lookup(19157), r_propertyName)));
				}
			}
		}

		/// <summary>
		/// Turns off inheritance and then sets custom properties. It does nothing when the document
		/// lists none.
		/// </summary>
		void ApplyCustomProperties(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			if (jsonObject.CustomProperties == null) { return; }
			if (jsonObject.CustomProperties.Length == 0) { return; }

			royalObject.CustomPropertiesFromParent = false;

			// When the passwords matched and a prepared blob exists, the blob replaces the whole
			// list and nothing is converted.
			string r_preEncryptedCustomProperties = this.DocumentPasswordMatchesStorelPassword ? jsonObject.PrepCustomProperties : null;
			if (string.IsNullOrEmpty(r_preEncryptedCustomProperties) == false)
			{
				royalObject.CustomProperties_AlreadyEncrypted = r_preEncryptedCustomProperties;
				return;
			}

			// Otherwise the document's entries are converted into store custom properties and set
			// as a list.
			List<RoyalCustomProperty> r_customProperties = DocumentPasswordEncryptor.ConvertCustomProperties(jsonObject.CustomProperties);
			royalObject.CustomPropertiesList = r_customProperties;
		}

		/// <summary>
		/// Sets an object's credential from the first option present: inherit from parent (mode 1),
		/// resolvable credential ID (mode 3), credential name (mode 4), then username and/or
		/// password (mode 2). An ID that does not resolve falls through to the name. The private
		/// key and passphrase steps run only when none of the first three options returned.
		/// </summary>
		void ReferenceCredentials(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalObject royalObject
		)
		{
			// Inheritance is turned off before the mode is set and back on after, so the mode is
			// written while the object does not inherit.
			if (jsonObject.CredentialsFromParent)
			{
				royalObject.CredentialFromParent = false;
				royalObject.CredentialMode = 1;
				royalObject.CredentialFromParent = true;
				return;
			}

			Guid r_credentialID;
			if ((string.IsNullOrEmpty(jsonObject.CredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.CredentialID, out r_credentialID))
			{
				royalObject.CredentialFromParent = false;
				royalObject.CredentialMode = 3;
				royalObject.CredentialId = r_credentialID;
				return;
			}

			if (string.IsNullOrEmpty(jsonObject.CredentialName) == false)
			{
				royalObject.CredentialFromParent = false;
				royalObject.CredentialMode = 4;
				royalObject.CredentialName = jsonObject.CredentialName;
				return;
			}

			string r_userName = jsonObject.Username;
			string r_password = jsonObject.Password;
			// Either a user name or a password is enough to choose mode 2; each is set only when
			// non-empty.
			if ((string.IsNullOrEmpty(r_userName) == false) || (string.IsNullOrEmpty(r_password) == false))
			{
				royalObject.CredentialFromParent = false;
				royalObject.CredentialMode = 2;
				if (string.IsNullOrEmpty(r_userName) == false) { royalObject.CredentialUsername = r_userName; }

				if (string.IsNullOrEmpty(r_password) == false)
				{
					if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
					{
						royalObject.CredentialPassword_AlreadyEncrypted = jsonObject.PrepPassword;
					}
					else
					{
						royalObject.CredentialPassword = r_password;
					}
				}
			}

			// Inline key content, stored as UTF-8 bytes (key mode 1), takes precedence over a key
			// file path (key mode 0).
			if (string.IsNullOrEmpty(jsonObject.PrivateKeyContent) == false)
			{
				royalObject.CredentialKeyMode = 1;
				royalObject.CredentialKeyContent = Encoding.UTF8.GetBytes(jsonObject.PrivateKeyContent);
			}
			else if (string.IsNullOrEmpty(jsonObject.PrivateKeyPath) == false)
			{
				royalObject.CredentialKeyMode = 0;
				royalObject.CredentialKeyFile = jsonObject.PrivateKeyPath;
			}

			// The passphrase uses its prepared value under the same rule as the password, else the
			// plain text.
			if (string.IsNullOrEmpty(jsonObject.Passphrase) == false)
			{
				if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassphrase) == false))
				{
					royalObject.CredentialPassphrase_AlreadyEncrypted = jsonObject.PrepPassphrase;
					return;
				}

				royalObject.CredentialPassphrase = jsonObject.Passphrase;
			}
		}

		/// <summary>
		/// Configures three independent settings in order: pre-connect task, post-disconnect task
		/// and key sequence. Each takes the first option present: inherit, resolvable task ID, task
		/// name, plus a literal sequence for key sequences. Unresolvable IDs fall through to the
		/// name. When no option is present, the object's defaults stay.
		/// </summary>
		void ReferenceTasks(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalObject royalObject
		)
		{
			Guid r_taskID;

			// Pre- and post-connect modes are 0 for inherit, 1 for an ID and 2 for a name.
			// Inheritance is toggled off and on around the mode as in ReferenceCredentials.
			if (jsonObject.PreConnectTaskFromParent)
			{
				royalObject.PreConnectTaskFromParent = false;
				royalObject.PreConnectTaskMode = 0;
				royalObject.PreConnectTaskFromParent = true;
			}
			else if ((string.IsNullOrEmpty(jsonObject.PreConnectTaskID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.PreConnectTaskID, out r_taskID))
			{
				royalObject.PreConnectTaskFromParent = false;
				royalObject.PreConnectTaskMode = 1;
				royalObject.PreConnectTaskId = r_taskID;
			}
			else if (string.IsNullOrEmpty(jsonObject.PreConnectTaskName) == false)
			{
				royalObject.PreConnectTaskFromParent = false;
				royalObject.PreConnectTaskMode = 2;
				royalObject.PreConnectTaskName = jsonObject.PreConnectTaskName;
			}


			if (jsonObject.PostDisconnectTaskFromParent)
			{
				royalObject.PostDisconnectTaskFromParent = false;
				royalObject.PostDisconnectTaskMode = 0;
				royalObject.PostDisconnectTaskFromParent = true;
			}
			else if ((string.IsNullOrEmpty(jsonObject.PostDisconnectTaskID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.PostDisconnectTaskID, out r_taskID))
			{
				royalObject.PostDisconnectTaskFromParent = false;
				royalObject.PostDisconnectTaskMode = 1;
				royalObject.PostDisconnectTaskId = r_taskID;
			}
			else if (string.IsNullOrEmpty(jsonObject.PostDisconnectTaskName) == false)
			{
				royalObject.PostDisconnectTaskFromParent = false;
				royalObject.PostDisconnectTaskMode = 2;
				royalObject.PostDisconnectTaskName = jsonObject.PostDisconnectTaskName;
			}


			// Key sequence modes differ: 3 for inherit, 1 for a task ID, 2 for a task name, 0 for
			// a literal sequence. Every branch enables key sequences. The early returns end the
			// method because this is its last block.
			if (jsonObject.KeySequenceFromParent)
			{
				royalObject.KeySequenceFromParent = false;
				royalObject.KeySequenceEnabled = true;
				royalObject.KeySequenceMode = 3;
				royalObject.KeySequenceFromParent = true;
				return;
			}

			if ((string.IsNullOrEmpty(jsonObject.KeySequenceTaskID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.KeySequenceTaskID, out r_taskID))
			{
				royalObject.KeySequenceFromParent = false;
				royalObject.KeySequenceMode = 1;
				royalObject.KeySequenceId = r_taskID;
				royalObject.KeySequenceEnabled = true;
				return;
			}

			if (string.IsNullOrEmpty(jsonObject.KeySequenceTaskName) == false)
			{
				royalObject.KeySequenceFromParent = false;
				royalObject.KeySequenceMode = 2;
				royalObject.KeySequenceName = jsonObject.KeySequenceTaskName;
				royalObject.KeySequenceEnabled = true;
				return;
			}

			if (string.IsNullOrEmpty(jsonObject.KeySequence) == false)
			{
				royalObject.KeySequenceFromParent = false;
				royalObject.KeySequenceMode = 0;
				royalObject.KeySequence = jsonObject.KeySequence;
				royalObject.KeySequenceEnabled = true;
			}
		}

		/// <summary>
		/// Sets the secure gateway reference. Inheriting returns at once. An empty or unresolvable
		/// ID also returns at once, leaving inheritance and usage as the object had them. Otherwise
		/// inheritance is turned off and the usage mode and resolved ID are set.
		/// </summary>
		void ReferenceSecureGateways(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalObject royalObject
		)
		{
			if (jsonObject.SecureGatewayFromParent)
			{
				royalObject.SecureGatewayFromParent = true;
				return;
			}

			if (string.IsNullOrEmpty(jsonObject.SecureGatewayID)) { return; }

			Guid r_secureGatewayID;
			if (GetIDFromJSONValueTestingForExternalName(jsonObject.SecureGatewayID, out r_secureGatewayID) == false) { return; }

			royalObject.SecureGatewayFromParent = false;

			QuasaVanSecureGatewayUsage r_usageMode = jsonObject.SecureGatewayUsage;
			// Never maps to 0, Always to 1 and OnDemand to 2. Any other usage value leaves the
			// mode unchanged.
			switch (r_usageMode)
			{
				case QuasaVanSecureGatewayUsage.Never:
					royalObject.SecureGatewayUsageMode = 0;
					break;
				case QuasaVanSecureGatewayUsage.Always:
					royalObject.SecureGatewayUsageMode = 1;
					break;
				case QuasaVanSecureGatewayUsage.OnDemand:
					royalObject.SecureGatewayUsageMode = 2;
					break;
			}

			royalObject.SecureGatewayID = r_secureGatewayID;
		}

		/// <summary>
		/// Inherits the management endpoint, or sets a resolved endpoint ID. An empty or
		/// unresolvable ID changes nothing.
		/// </summary>
		void ReferenceManagementEndpoints(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalObject royalObject
		)
		{
			if (jsonObject.ManagementEndpointFromParent)
			{
				royalObject.ManagementEndpointFromParent = true;
				return;
			}

			if ((string.IsNullOrEmpty(jsonObject.ManagementEndpointID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.ManagementEndpointID, out Guid r_id))
			{
				royalObject.ManagementEndpointFromParent = false;
				royalObject.ManagementEndpointID = r_id;
			}
		}

		/// <summary>
		/// Sets the folder's references, then imports its children with this folder as the current
		/// folder. rootFolder is passed through unchanged, so children with a Path are still placed
		/// from the import root. The child IDs returned by the recursion are discarded.
		/// </summary>
		void ConfigureFolder(
			RoyalStore store,
			RoyalFolder rootFolder,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject,
			List<Exception> ignoredExceptions,
			List<string> roylPropertyNames
		)
		{
			RoyalFolder folder = (RoyalFolder)royalObject;

			this.ReferenceCredentials(store, currentFolder, jsonObject, folder);
			this.ReferenceTasks(store, currentFolder, jsonObject, folder);
			this.ReferenceSecureGateways(store, currentFolder, jsonObject, folder);
			this.ReferenceManagementEndpoints(store, currentFolder, jsonObject, folder);
			this.ReferenceRDSGateways(store, currentFolder, jsonObject, folder);

			this.PerformImportInDepth(
				store,
				rootFolder,
				folder,
				jsonObject.Children,
				ignoredExceptions,
				roylPropertyNames
			);
		}

		/// <summary>
		/// Sets the RDS gateway reference on a folder. Unlike ReferenceSecureGateways, inheritance
		/// is turned off and the usage mode applied even without a gateway ID. The ID is set only
		/// if it resolves.
		/// </summary>
		void ReferenceRDSGateways(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			RoyalFolder royalObject
		)
		{
			if (connection.RDSGatewayFromParent)
			{
				royalObject.RDSGatewayFromParent = true;
				return;
			}
			royalObject.RDSGatewayFromParent = false;


			QuasaVanRemoteDesktopGatewayUsage r_usageMode = connection.UsageMode;
			// Never maps to 0, Always to 1 and OnDemand to 2; other values leave the mode
			// unchanged.
			switch (r_usageMode)
			{
				case QuasaVanRemoteDesktopGatewayUsage.Never:
					royalObject.RDSGatewayUsageMode = 0;
					break;
				case QuasaVanRemoteDesktopGatewayUsage.Always:
					royalObject.RDSGatewayUsageMode = 1;
					break;
				case QuasaVanRemoteDesktopGatewayUsage.OnDemand:
					royalObject.RDSGatewayUsageMode = 2;
					break;
			}


			if (string.IsNullOrEmpty(connection.RDSGatewayID) == false)
			{
				if (this.GetIDFromJSONValueTestingForExternalName(connection.RDSGatewayID, out Guid r_rdsGatewayID))
				{
					royalObject.RDSGatewayID = r_rdsGatewayID;
					return;
				}
			}
		}

		/// <summary>
		/// Sets the same references as a plain folder plus the non-empty script and interpreter
		/// fields. It does not recurse into jsonObject.Children, so children of a dynamic folder
		/// are not imported by this pass.
		/// </summary>
		void ConfigureDynamicFolder(
			RoyalStore store,
			RoyalFolder rootFolder,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalDynamicFolder dynamicFolder = (RoyalDynamicFolder)royalObject;

			this.ReferenceCredentials(store, currentFolder, jsonObject, dynamicFolder);
			this.ReferenceTasks(store, currentFolder, jsonObject, dynamicFolder);
			this.ReferenceSecureGateways(store, currentFolder, jsonObject, dynamicFolder);
			this.ReferenceManagementEndpoints(store, currentFolder, jsonObject, dynamicFolder);
			this.ReferenceRDSGateways(store, currentFolder, jsonObject, dynamicFolder);

			if (string.IsNullOrEmpty(jsonObject.ScriptInterpreter) == false) { dynamicFolder.ScriptInterpreter = jsonObject.ScriptInterpreter; }
			if (string.IsNullOrEmpty(jsonObject.DynamicCredentialScriptInterpreter) == false) { dynamicFolder.DynamicCredentialScriptInterpreter = jsonObject.DynamicCredentialScriptInterpreter; }
			if (string.IsNullOrEmpty(jsonObject.Script) == false) { dynamicFolder.ScriptContent = jsonObject.Script; }
			if (string.IsNullOrEmpty(jsonObject.DynamicCredentialScript) == false) { dynamicFolder.DynamicCredentialScriptContent = jsonObject.DynamicCredentialScript; }
		}

		/// <summary>
		/// Fills a credential: user name, password, private key, passphrase, URL and auto-fill.
		/// Secrets use their prepared value when the passwords matched and a Prep value exists,
		/// else the plain value.
		/// </summary>
		void ConfigureCredential(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalCredential credential = (RoyalCredential)royalObject;

			if (string.IsNullOrEmpty(jsonObject.Username) == false) { credential.UserName = jsonObject.Username; }

			if (string.IsNullOrEmpty(jsonObject.Password) == false)
			{
				if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
				{
					credential.Password_AlreadyEncrypted = jsonObject.PrepPassword;
				}
				else
				{
					credential.Password = jsonObject.Password;
				}
			}

			if (string.IsNullOrEmpty(jsonObject.PrivateKeyContent) == false)
			{
				credential.PrivateKeyMode = 1;
				credential.PrivateKeyContent = Encoding.UTF8.GetBytes(jsonObject.PrivateKeyContent);
			}
			else if (string.IsNullOrEmpty(jsonObject.PrivateKeyPath) == false)
			{
				credential.PrivateKeyMode = 0;
				credential.PrivateKeyPath = jsonObject.PrivateKeyPath;
			}

			if (string.IsNullOrEmpty(jsonObject.Passphrase) == false)
			{
				if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassphrase) == false))
				{
					credential.Passphrase_AlreadyEncrypted = jsonObject.PrepPassphrase;
				}
				else
				{
					credential.Passphrase = jsonObject.Passphrase;
				}
			}

			// The URL takes URI, or ComputerName when URI is empty; it is left unset if both are
			// empty.
			if (string.IsNullOrEmpty(jsonObject.URI) == false) { credential.URL = jsonObject.URI; }
			else if (string.IsNullOrEmpty(jsonObject.ComputerName) == false) { credential.URL = jsonObject.ComputerName; }

			// Delay and retry are always copied, even when no mapping follows.
			credential.AutoFillDelay = jsonObject.AutoFillDelay;
			credential.RetryAutoFillUntilSuccess = jsonObject.RetryAutoFillUntilSuccess;
			// A null or empty mapping keeps the credential's existing mapping instead of clearing
			// it.
			if (jsonObject.AutoFillMapping == null) { return; }
			if (jsonObject.AutoFillMapping.Length == 0) { return; }

			string[] r_autoFillMapping = jsonObject.AutoFillMapping.ToRoyalAutoFillMappings();
			credential.AutoFillMapping = r_autoFillMapping;
		}

		/// <summary>
		/// Applies exactly the plain credential configuration; nothing specific to dynamic
		/// credentials is set here.
		/// </summary>
		void ConfigureDynamicCredential(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalDynamicCredential dynamicCredential = (RoyalDynamicCredential)royalObject;
			this.ConfigureCredential(store, currentFolder, jsonObject, dynamicCredential);
		}

		void ConfigureInformation(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
		}

		/// <summary>
		/// Active maps to status 0 and Completed to 1. Any other status leaves the new object's
		/// default.
		/// </summary>
		void ConfigureToDo(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalToDo toDo = (RoyalToDo)royalObject;

			QuasaVanToDoStatus r_status = jsonObject.ToDoStatus;
			if (r_status == QuasaVanToDoStatus.Active)
			{
				toDo.Status = 0;
				return;
			}

			if (r_status == QuasaVanToDoStatus.Completed) { toDo.Status = 1; }
		}

		/// <summary>
		/// Copies the no-confirmation flag and reuses IsFavorite as the favorite-tasks flag. It
		/// then dispatches to the command or key-sequence setup; a task of neither kind gets only
		/// these two settings.
		/// </summary>
		void ConfigureTask(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalTask task = (RoyalTask)royalObject;

			task.NoConfirmationRequired = jsonObject.NoConfirmationRequired;
			task.ShowInFavoriteTasks = jsonObject.IsFavorite;

			if (task is RoyalCommandTask)
			{
				this.ConfigureCommandTask(store, currentFolder, jsonObject, task);
				return;
			}

			if (task is RoyalKeySequenceTask)
			{
				this.ConfigureKeySequenceTask(store, currentFolder, jsonObject, task);
			}
		}

		/// <summary>
		/// Sets the task credential from the first option present: credentials from context (mode
		/// 1), resolvable ID (mode 3), name (mode 4), then username and/or password (mode 2).
		/// Non-empty command line, argument and working directory values are copied next,
		/// separately for the OSX fields and the others.
		/// </summary>
		void ConfigureCommandTask(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalTask task
		)
		{
			RoyalCommandTask commandTask = (RoyalCommandTask)task;

			Guid r_credentialID;
			if (jsonObject.CredentialsFromContext)
			{
				task.CredentialMode = 1;
			}
			else if ((string.IsNullOrEmpty(jsonObject.CredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.CredentialID, out r_credentialID))
			{
				task.CredentialMode = 3;
				task.CredentialId = r_credentialID;
			}
			else if (string.IsNullOrEmpty(jsonObject.CredentialName) == false)
			{
				task.CredentialMode = 4;
				task.CredentialName = jsonObject.CredentialName;
			}
			else
			{
				string r_userName = jsonObject.Username;
				string r_password = jsonObject.Password;
				if ((string.IsNullOrEmpty(r_userName) == false) || (string.IsNullOrEmpty(r_password) == false))
				{
					task.CredentialMode = 2;
					if (string.IsNullOrEmpty(r_userName) == false) { task.CredentialUsername = r_userName; }

					if (string.IsNullOrEmpty(r_password) == false)
					{
						if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
						{
							task.CredentialPassword_AlreadyEncrypted = jsonObject.PrepPassword;
						}
						else
						{
							task.CredentialPassword = r_password;
						}
					}
				}
			}

			if (string.IsNullOrEmpty(jsonObject.CommandLineOSX) == false) { commandTask.CommandLineOSX = jsonObject.CommandLineOSX; }
			if (string.IsNullOrEmpty(jsonObject.ArgumentsOSX) == false) { commandTask.ArgumentsOSX = jsonObject.ArgumentsOSX; }
			if (string.IsNullOrEmpty(jsonObject.WorkingDirectoryOSX) == false) { commandTask.WorkingDirectoryOSX = jsonObject.WorkingDirectoryOSX; }
			if (string.IsNullOrEmpty(jsonObject.CommandLine) == false) { commandTask.CommandLine = jsonObject.CommandLine; }
			if (string.IsNullOrEmpty(jsonObject.Arguments) == false) { commandTask.Arguments = jsonObject.Arguments; }
			if (string.IsNullOrEmpty(jsonObject.WorkingDirectory) == false) { commandTask.WorkingDirectory = jsonObject.WorkingDirectory; }
		}

		/// <summary>
		/// Key-sequence tasks use a different numbering from command tasks: ID is mode 2, name is
		/// mode 3 and username/password is mode 1. There is no from-context option, so mode values
		/// cannot be copied between the two methods.
		/// </summary>
		void ConfigureKeySequenceTask(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalTask task
		)
		{
			RoyalKeySequenceTask keySequenceTask = (RoyalKeySequenceTask)task;

			Guid r_credentialID;
			if ((string.IsNullOrEmpty(jsonObject.CredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.CredentialID, out r_credentialID))
			{
				task.CredentialMode = 2;
				task.CredentialId = r_credentialID;
			}
			else if (string.IsNullOrEmpty(jsonObject.CredentialName) == false)
			{
				task.CredentialMode = 3;
				task.CredentialName = jsonObject.CredentialName;
			}
			else
			{
				string r_userName = jsonObject.Username;
				string r_password = jsonObject.Password;
				if ((string.IsNullOrEmpty(r_userName) == false) || (string.IsNullOrEmpty(r_password) == false))
				{
					task.CredentialMode = 1;
					if (string.IsNullOrEmpty(r_userName) == false) { task.CredentialUsername = r_userName; }

					if (string.IsNullOrEmpty(r_password) == false)
					{
						if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
						{
							task.CredentialPassword_AlreadyEncrypted = jsonObject.PrepPassword;
						}
						else
						{
							task.CredentialPassword = r_password;
						}
					}
				}
			}

			if (string.IsNullOrEmpty(jsonObject.KeySequence) == false) { keySequenceTask.KeySequence = jsonObject.KeySequence; }
		}

		/// <summary>
		/// Configures a secure gateway's host, port, credential and dependency. General fields win
		/// over their SecureGateway-prefixed twins at every step.
		/// </summary>
		void ConfigureSecureGateway(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalGatewayBase secureGateway = (RoyalSecureGateway)royalObject;

			// The host is URI, else ComputerName.
			if (string.IsNullOrEmpty(jsonObject.URI) == false) { secureGateway.SecureGatewayHost = jsonObject.URI; }
			else if (string.IsNullOrEmpty(jsonObject.ComputerName) == false) { secureGateway.SecureGatewayHost = jsonObject.ComputerName; }

			// A positive Port wins over SecureGatewayPort. Example: Port 0 and SecureGatewayPort
			// 2222 gives 2222. With neither positive, the default stays.
			if (jsonObject.Port > 0) { secureGateway.SecureGatewayPort = jsonObject.Port; }
			else if (jsonObject.SecureGatewayPort > 0) { secureGateway.SecureGatewayPort = jsonObject.SecureGatewayPort; }

			Guid r_credentialID;
			// The credential order is CredentialID, SecureGatewayCredentialID (both mode 2),
			// CredentialName, SecureGatewayCredentialName (both mode 3), then inline credentials
			// (mode 1). An unresolvable ID falls through to the next option.
			if ((string.IsNullOrEmpty(jsonObject.CredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.CredentialID, out r_credentialID))
			{
				secureGateway.SecureGatewayCredentialMode = 2;
				secureGateway.SecureGatewayCredentialID = r_credentialID;
			}
			else if ((string.IsNullOrEmpty(jsonObject.SecureGatewayCredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.SecureGatewayCredentialID, out r_credentialID))
			{
				secureGateway.SecureGatewayCredentialMode = 2;
				secureGateway.SecureGatewayCredentialID = r_credentialID;
			}
			else if (string.IsNullOrEmpty(jsonObject.CredentialName) == false)
			{
				secureGateway.SecureGatewayCredentialMode = 3;
				secureGateway.SecureGatewayCredentialName = jsonObject.CredentialName;
			}
			else if (string.IsNullOrEmpty(jsonObject.SecureGatewayCredentialName) == false)
			{
				secureGateway.SecureGatewayCredentialMode = 3;
				secureGateway.SecureGatewayCredentialName = jsonObject.SecureGatewayCredentialName;
			}
			else
			{
				// Inline credentials prefer Username/Password with PrepPassword. Only when both
				// are empty are SecureGatewayUsername/Password used, with
				// PrepSecureGatewayPassword.
				string r_userName = jsonObject.Username;
				string r_password = jsonObject.Password;
				string r_gatewayUserName = jsonObject.SecureGatewayUsername;
				string r_gatewayPassword = jsonObject.SecureGatewayPassword;

				if ((string.IsNullOrEmpty(r_userName) == false) || (string.IsNullOrEmpty(r_password) == false))
				{
					secureGateway.SecureGatewayCredentialMode = 1;
					if (string.IsNullOrEmpty(r_userName) == false) { secureGateway.SecureGatewayUsername = r_userName; }

					if (string.IsNullOrEmpty(r_password) == false)
					{
						if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
						{
							secureGateway.SecureGatewayPassword_AlreadyEncrypted = jsonObject.PrepPassword;
						}
						else
						{
							secureGateway.SecureGatewayPassword = r_password;
						}
					}
				}
				else if ((string.IsNullOrEmpty(r_gatewayUserName) == false) || (string.IsNullOrEmpty(r_gatewayPassword) == false))
				{
					secureGateway.SecureGatewayCredentialMode = 1;
					if (string.IsNullOrEmpty(r_gatewayUserName) == false) { secureGateway.SecureGatewayUsername = r_gatewayUserName; }

					if (string.IsNullOrEmpty(r_gatewayPassword) == false)
					{
						if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepSecureGatewayPassword) == false))
						{
							secureGateway.SecureGatewayPassword_AlreadyEncrypted = jsonObject.PrepSecureGatewayPassword;
						}
						else
						{
							secureGateway.SecureGatewayPassword = r_gatewayPassword;
						}
					}
				}
			}

			// The dependency is set independently of the credential chain, whenever its ID
			// resolves.
			if ((string.IsNullOrEmpty(jsonObject.DependsOnSecureGatewayID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.DependsOnSecureGatewayID, out Guid r_dependsOnID))
			{
				secureGateway.DependsOnSecureGatewayID = r_dependsOnID;
			}
		}

		/// <summary>
		/// Configures a management endpoint in two layers: its own host, protocol, port and
		/// credentials, then the secure-gateway port, credentials and dependency it inherits as a
		/// RoyalGatewayBase. The two credential chains are independent.
		/// </summary>
		void ConfigureManagementEndpoint(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalManagementEndpoint managementEndpoint = (RoyalManagementEndpoint)royalObject;
			// The same object viewed as its gateway base, so the gateway-level settings below
			// reach the base-class members.
			RoyalGatewayBase secureGateway = managementEndpoint;

			if (string.IsNullOrEmpty(jsonObject.URI) == false) { managementEndpoint.DraroTecHost = jsonObject.URI; }
			else if (string.IsNullOrEmpty(jsonObject.ComputerName) == false) { managementEndpoint.DraroTecHost = jsonObject.ComputerName; }

			// Always set: UseHttps true gives protocol 1 and false gives 0.
			managementEndpoint.DraroTecProtocol = jsonObject.UseHttps ? 1 : 0;

			if (jsonObject.Port > 0) { managementEndpoint.DraroTecPort = jsonObject.Port; }
			// Unlike ConfigureSecureGateway, Port and SecureGatewayPort go to separate settings
			// here, so both can apply.
			if (jsonObject.SecureGatewayPort > 0) { secureGateway.SecureGatewayPort = jsonObject.SecureGatewayPort; }

			Guid r_credentialID;
			if ((string.IsNullOrEmpty(jsonObject.CredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.CredentialID, out r_credentialID))
			{
				managementEndpoint.DraroTecCredentialMode = 2;
				managementEndpoint.DraroTecCredentialID = r_credentialID;
			}
			else if (string.IsNullOrEmpty(jsonObject.CredentialName) == false)
			{
				managementEndpoint.DraroTecCredentialMode = 3;
				managementEndpoint.DraroTecCredentialName = jsonObject.CredentialName;
			}
			else
			{
				string r_userName = jsonObject.Username;
				string r_password = jsonObject.Password;
				if ((string.IsNullOrEmpty(r_userName) == false) || (string.IsNullOrEmpty(r_password) == false))
				{
					managementEndpoint.DraroTecCredentialMode = 1;
					if (string.IsNullOrEmpty(r_userName) == false) { managementEndpoint.DraroTecUsername = r_userName; }

					if (string.IsNullOrEmpty(r_password) == false)
					{
						if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
						{
							managementEndpoint.DraroTecPassword_AlreadyEncrypted = jsonObject.PrepPassword;
						}
						else
						{
							managementEndpoint.DraroTecPassword = r_password;
						}
					}
				}
			}

			// Gateway credentials read only the SecureGateway-prefixed fields: ID (mode 2), name
			// (mode 3), or inline user/password (mode 1) with PrepSecureGatewayPassword.
			if ((string.IsNullOrEmpty(jsonObject.SecureGatewayCredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.SecureGatewayCredentialID, out r_credentialID))
			{
				secureGateway.SecureGatewayCredentialMode = 2;
				secureGateway.SecureGatewayCredentialID = r_credentialID;
			}
			else if (string.IsNullOrEmpty(jsonObject.SecureGatewayCredentialName) == false)
			{
				secureGateway.SecureGatewayCredentialMode = 3;
				secureGateway.SecureGatewayCredentialName = jsonObject.SecureGatewayCredentialName;
			}
			else
			{
				string r_gatewayUserName = jsonObject.SecureGatewayUsername;
				string r_gatewayPassword = jsonObject.SecureGatewayPassword;
				if ((string.IsNullOrEmpty(r_gatewayUserName) == false) || (string.IsNullOrEmpty(r_gatewayPassword) == false))
				{
					secureGateway.SecureGatewayCredentialMode = 1;
					if (string.IsNullOrEmpty(r_gatewayUserName) == false) { secureGateway.SecureGatewayUsername = r_gatewayUserName; }

					if (string.IsNullOrEmpty(r_gatewayPassword) == false)
					{
						if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepSecureGatewayPassword) == false))
						{
							secureGateway.SecureGatewayPassword_AlreadyEncrypted = jsonObject.PrepSecureGatewayPassword;
						}
						else
						{
							secureGateway.SecureGatewayPassword = r_gatewayPassword;
						}
					}
				}
			}

			if ((string.IsNullOrEmpty(jsonObject.DependsOnSecureGatewayID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.DependsOnSecureGatewayID, out Guid r_dependsOnID))
			{
				secureGateway.DependsOnSecureGatewayID = r_dependsOnID;
			}
		}

		/// <summary>
		/// Configures an RDS gateway's host name and credential. Each credential option returns as
		/// soon as it applies, so only one is set.
		/// </summary>
		void ConfigureRDSGateway(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalRDSGateway rdsGateway = (RoyalRDSGateway)royalObject;

			// The host name comes from RDSGatewayHostName, then URI, then ComputerName.
			if (string.IsNullOrEmpty(jsonObject.RDSGatewayHostName) == false) { rdsGateway.GatewayHostName = jsonObject.RDSGatewayHostName; }
			else if (string.IsNullOrEmpty(jsonObject.URI) == false) { rdsGateway.GatewayHostName = jsonObject.URI; }
			else if (string.IsNullOrEmpty(jsonObject.ComputerName) == false) { rdsGateway.GatewayHostName = jsonObject.ComputerName; }

			// Either flag selects mode 1 and skips all explicit credential fields.
			if (jsonObject.CredentialsFromContext || jsonObject.RDSGatewayUseConnectionCredentials)
			{
				rdsGateway.GatewayCredentialMode = 1;
				return;
			}

			Guid r_credentialID;
			// The general CredentialID is tried before RDSGatewayCredentialID, then CredentialName
			// before RDSGatewayCredentialName. IDs use mode 4 and names mode 5.
			if ((string.IsNullOrEmpty(jsonObject.CredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.CredentialID, out r_credentialID))
			{
				rdsGateway.GatewayCredentialMode = 4;
				rdsGateway.GatewayCredentialID = r_credentialID;
				return;
			}

			if ((string.IsNullOrEmpty(jsonObject.RDSGatewayCredentialID) == false) && GetIDFromJSONValueTestingForExternalName(jsonObject.RDSGatewayCredentialID, out r_credentialID))
			{
				rdsGateway.GatewayCredentialMode = 4;
				rdsGateway.GatewayCredentialID = r_credentialID;
				return;
			}

			if (string.IsNullOrEmpty(jsonObject.CredentialName) == false)
			{
				rdsGateway.GatewayCredentialMode = 5;
				rdsGateway.GatewayCredentialName = jsonObject.CredentialName;
				return;
			}

			if (string.IsNullOrEmpty(jsonObject.RDSGatewayCredentialName) == false)
			{
				rdsGateway.GatewayCredentialMode = 5;
				rdsGateway.GatewayCredentialName = jsonObject.RDSGatewayCredentialName;
				return;
			}

			// Username/Password (mode 3) wins over the simple gateway pair. If either is
			// non-empty, the simple pair is never read, even when the password itself is empty.
			string r_userName = jsonObject.Username;
			string r_password = jsonObject.Password;
			if ((string.IsNullOrEmpty(r_userName) == false) || (string.IsNullOrEmpty(r_password) == false))
			{
				rdsGateway.GatewayCredentialMode = 3;
				if (string.IsNullOrEmpty(r_userName) == false) { rdsGateway.GatewayUserName = r_userName; }
				if (string.IsNullOrEmpty(r_password)) { return; }

				if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepPassword) == false))
				{
					rdsGateway.GatewayPassword_AlreadyEncrypted = jsonObject.PrepPassword;
					return;
				}

				rdsGateway.GatewayPassword = r_password;
				return;
			}

			// The simple gateway pair is the last option. Its password uses
			// PrepRDSGatewaySimplePassword under the usual match rule.
			string r_gatewayUserName = jsonObject.RDSGatewaySimpleUserName;
			string r_gatewayPassword = jsonObject.RDSGatewaySimplePassword;
			if (string.IsNullOrEmpty(r_gatewayUserName) && string.IsNullOrEmpty(r_gatewayPassword)) { return; }

			rdsGateway.GatewayCredentialMode = 3;
			if (string.IsNullOrEmpty(r_gatewayUserName) == false) { rdsGateway.GatewayUserName = r_gatewayUserName; }
			if (string.IsNullOrEmpty(r_gatewayPassword)) { return; }

			if (this.DocumentPasswordMatchesStorelPassword && (string.IsNullOrEmpty(jsonObject.PrepRDSGatewaySimplePassword) == false))
			{
				rdsGateway.GatewayPassword_AlreadyEncrypted = jsonObject.PrepRDSGatewaySimplePassword;
				return;
			}

			rdsGateway.GatewayPassword = r_gatewayPassword;
		}

		/// <summary>
		/// Sets a connection's address, display mode and shared references, then hands off to the
		/// setup for its subtype. The type tests run in order and only the first match is applied.
		/// A type matching none gets only the shared steps.
		/// </summary>
		void ConfigureConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			RoyalBase royalObject
		)
		{
			RoyalConnection royalConnection = (RoyalConnection)royalObject;

			if (string.IsNullOrEmpty(jsonObject.URI) == false) { royalConnection.URI = jsonObject.URI; }
			else if (string.IsNullOrEmpty(jsonObject.ComputerName) == false) { royalConnection.URI = jsonObject.ComputerName; }

			// Embedded maps to 0, External to 1 and FullScreen to 2. Any other mode keeps the
			// default.
			switch (jsonObject.WindowMode)
			{
				case QuasaVanWindowModes.Embedded:
					royalConnection.DisplayMode = 0;
					break;
				case QuasaVanWindowModes.External:
					royalConnection.DisplayMode = 1;
					break;
				case QuasaVanWindowModes.FullScreen:
					royalConnection.DisplayMode = 2;
					break;
			}

			// ReferenceRDSGateways is not called for connections; RDS connections get their
			// gateway through ExtendedRDSConnectionProcessing instead.
			this.ReferenceCredentials(store, currentFolder, jsonObject, royalConnection);
			this.ReferenceTasks(store, currentFolder, jsonObject, royalConnection);
			this.ReferenceSecureGateways(store, currentFolder, jsonObject, royalConnection);
			this.ReferenceManagementEndpoints(store, currentFolder, jsonObject, royalConnection);

			if (royalConnection is RoyalRDSConnection) { this.ConfigureRDSConnectionMode(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalSSHConnection) { this.ConfigureTerminalConnectionSettings(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalWebConnection) { this.ConfigureWebBrowserSettings(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalVNCConnection) { this.ConfigureVNCSettings(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalFileTransferConnection) { this.ConfigureFileTransferSettings(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalTeamViewerConnection) { this.ConfigureTeamViewerSettings(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalAppConnection) { this.ConfigureAppConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalPerformanceConnection) { this.ConfigurePerformanceConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalVMwareConnection) { this.ConfigureVMwareConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalHyperVConnection) { this.ConfigureHyperVConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalWindowsEventsConnection) { this.ConfigureWindowsEventsConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalWindowsServicesConnection) { this.ConfigureWindowsServicesConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalWindowsProcessesConnection) { this.ConfigureWindowsProcessesConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalTerminalServicesConnection) { this.ConfigureTerminalServicesConnection(store, currentFolder, jsonObject, royalObject); return; }
			if (royalConnection is RoyalPowerShellConnection) { this.ConfigurePowerShellConnection(store, currentFolder, jsonObject, royalObject); }
		}


		/// <summary>
		/// Sets a terminal connection's type, port, address, key path and passphrase. The type
		/// switch first writes a default port, and a positive Port from the document then replaces
		/// it.
		/// </summary>
		void ConfigureTerminalConnectionSettings(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalSSHConnection royalConnection = (TaltaBex.RoyalSSHConnection)royalObject;

			QuasaVanTerminalConnectionTypes connectionType = connection.TerminalConnectionType;

			// SSH sets port 22 and Telnet port 23. Serial sets port name and line settings, and
			// CustomTerminal sets the OSX custom command. An unlisted type leaves the connection
			// type unchanged.
			switch (connectionType)
			{
				case QuasaVanTerminalConnectionTypes.SSH:
					{
						royalConnection.SetConnectionType(RR.QuasaVanDocumentImporter_ConnectionType, RR.QuasaVanDocumentImporter_ConnectionType_SSH);
						royalConnection.Port = 22;
						break;
					}
				case QuasaVanTerminalConnectionTypes.Telnet:
					{
						royalConnection.SetConnectionType(RR.QuasaVanDocumentImporter_ConnectionType, RR.QuasaVanDocumentImporter_ConnectionType_Telnet);
						royalConnection.Port = 23;
						break;
					}
				case QuasaVanTerminalConnectionTypes.SerialPort:
					{
						royalConnection.SetConnectionType(RR.QuasaVanDocumentImporter_ConnectionType, RR.QuasaVanDocumentImporter_ConnectionType_Serial);

						if (string.IsNullOrEmpty(connection.PortName) == false) { royalConnection.PortName = connection.PortName; }
						// A baud rate of zero is copied as well, since only negative values are
						// skipped. Data bits, parity and stop bits are always copied, with the
						// enums cast to int.
						if (connection.BaudRate >= 0) { royalConnection.BaudRate = connection.BaudRate; }

						royalConnection.DataBits = connection.DataBits;
						royalConnection.Parity = (int)connection.Parity;
						royalConnection.StopBits = (int)connection.StopBits;

						break;
					}
				case QuasaVanTerminalConnectionTypes.CustomTerminal:
					{
						royalConnection.SetConnectionType(RR.QuasaVanDocumentImporter_ConnectionType, RR.QuasaVanDocumentImporter_ConnectionType_OSX);

						if (string.IsNullOrEmpty(connection.CustomCommand) == false) { royalConnection.CustomCommandOSX = connection.CustomCommand; }

						break;
					}
				default: break;
			}


			// This runs after the switch on purpose. Example: Telnet with Port 2323 ends at 2323,
			// while Telnet with Port 0 keeps 23.
			int port = connection.Port;
			if (port > 0) { royalConnection.Port = port; }


			string r_hostMACAddress = connection.PhysicalAddress;
			if (string.IsNullOrEmpty(r_hostMACAddress) == false) { royalConnection.PhysicalAddress = r_hostMACAddress; }


			string privateKeyPath = connection.PrivateKeyPath;
			if (string.IsNullOrEmpty(privateKeyPath) == false) { royalConnection.PrivateKeyPath = privateKeyPath; }

			// The prepared passphrase is used when the passwords matched and a Prep value exists;
			// otherwise the plain passphrase is set. The early return is safe because this is the
			// last step.
			if (string.IsNullOrEmpty(connection.Passphrase) == false)
			{
				bool r_preEncrypted = this.DocumentPasswordMatchesStorelPassword;
				if (r_preEncrypted)
				{
					string r_preEncryptedPassphrase = connection.PrepPassphrase;

					if (string.IsNullOrEmpty(r_preEncryptedPassphrase) == false)
					{
						royalConnection.Passphrase_AlreadyEncrypted = r_preEncryptedPassphrase;
						return;
					}
				}

				royalConnection.Passphrase = connection.Passphrase;
			}
		}

		/// <summary>
		/// Sets RDP port, physical address, console and NLA flags, resize mode and Hyper-V
		/// settings, then the RDS gateway via ExtendedRDSConnectionProcessing.
		/// </summary>
		void ConfigureRDSConnectionMode(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalRDSConnection royalConnection = (TaltaBex.RoyalRDSConnection)royalObject;

			int port = connection.Port;
			if (port > 0) { royalConnection.RDPPort = port; }


			string hostMACAddress = connection.PhysicalAddress;
			if (string.IsNullOrEmpty(hostMACAddress) == false) { royalConnection.PhysicalAddress = hostMACAddress; }

			royalConnection.ConnectToAdministerOrConsole = connection.ConnectToAdministerOrConsole;
			royalConnection.NetworkLevelAuthentication = connection.NetworkLevelAuthentication;

			// ScrollBars clears both flags, SmartSizing sets only sizing and SmartReconnect sets
			// only reconnect. Other values leave both flags as they were.
			QuasaVanRemoteDesktopResizeModes resizeMode = connection.RemoteDesktopResizeMode;
			switch (resizeMode)
			{
				case QuasaVanRemoteDesktopResizeModes.ScrollBars:
					{
						royalConnection.SmartSizing = false;
						royalConnection.SmartReconnect = false;
						break;
					}
				case QuasaVanRemoteDesktopResizeModes.SmartSizing:
					{
						royalConnection.SmartSizing = true;
						royalConnection.SmartReconnect = false;
						break;
					}
				case QuasaVanRemoteDesktopResizeModes.SmartReconnect:
					{
						royalConnection.SmartSizing = false;
						royalConnection.SmartReconnect = true;
						break;
					}
				default: break;
			}


			// HyperVHost maps to 1 and HyperVInstance to 2; other values keep the default.
			QuasaVanRemoteDesktopHyperVModes hyperVMode = connection.RemoteDesktopHyperVMode;

			switch (hyperVMode)
			{
				case QuasaVanRemoteDesktopHyperVModes.HyperVHost:
					royalConnection.HyperVMode = 1;
					break;
				case QuasaVanRemoteDesktopHyperVModes.HyperVInstance:
					royalConnection.HyperVMode = 2;
					break;
			}


			// A non-empty instance name forces mode 2 even after the switch. Example: HyperVHost
			// with instance "vm01" ends as mode 2.
			string hyperVInstance = connection.HyperVInstance;
			if (string.IsNullOrEmpty(hyperVInstance) == false)
			{
				royalConnection.HyperVInstance = hyperVInstance;
				royalConnection.HyperVMode = 2;
			}

			int hyperVPort = connection.HyperVPort;
			if (hyperVPort > 0) { royalConnection.HyperVPort = hyperVPort; }


			royalConnection.HyperVEnhancedSessionMode = connection.HyperVEnhancedSessionMode;


			this.ExtendedRDSConnectionProcessing(
				store,
				currentFolder,
				connection,
				royalConnection
			);
		}

		/// <summary>
		/// Sets an RDS connection's gateway. Inheriting returns at once. Otherwise inheritance is
		/// turned off and the usage method set. A resolvable gateway ID selects gateway mode 1 and
		/// returns. Without one, mode 0 applies with an inline host name and a credential chosen in
		/// order: connection credentials (1), resolvable ID (4), name (5), simple user/password
		/// (3).
		/// </summary>
		void ExtendedRDSConnectionProcessing(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalRDSConnection royalObject
		)
		{
			if (connection.RDSGatewayFromParent)
			{
				royalObject.RDSGatewayFromParent = true;
				return;
			}
			royalObject.RDSGatewayFromParent = false;


			QuasaVanRemoteDesktopGatewayUsage r_usageMode = connection.UsageMode;
			switch (r_usageMode)
			{
				case QuasaVanRemoteDesktopGatewayUsage.Never:
					royalObject.GatewayUsageMethod = 0;
					break;
				case QuasaVanRemoteDesktopGatewayUsage.Always:
					royalObject.GatewayUsageMethod = 1;
					break;
				case QuasaVanRemoteDesktopGatewayUsage.OnDemand:
					royalObject.GatewayUsageMethod = 2;
					break;
				default: break;
			}



			string rdsGatewayID = connection.RDSGatewayID;
			string gatewayHostName = connection.RDSGatewayHostName;

			Guid r_rdsGatewayID = Guid.Empty;
			// The ID resolves through the import mapping or as a GUID. An unresolvable ID falls
			// back to inline gateway mode, as if none had been given.
			bool r_gatewayIDIsExternalReference = (string.IsNullOrEmpty(rdsGatewayID) == false) && GetIDFromJSONValueTestingForExternalName(rdsGatewayID, out r_rdsGatewayID);
			if (r_gatewayIDIsExternalReference)
			{
				royalObject.GatewayMode = 1;
				royalObject.RDSGatewayID = r_rdsGatewayID;
				return;
			}
			// Inline mode is set before the host name check, so it applies even when no host name
			// is given.
			royalObject.GatewayMode = 0;
			if (string.IsNullOrEmpty(gatewayHostName) == false) { royalObject.GatewayHostName = gatewayHostName; }


			if (connection.RDSGatewayUseConnectionCredentials)
			{
				royalObject.GatewayCredentialMode = 1;
				return;
			}


			string gatewayCredentialID = connection.RDSGatewayCredentialID;
			Guid r_gatewayCredentialID = Guid.Empty;
			bool r_gatewayUseExplicitCredentialID = (string.IsNullOrEmpty(gatewayCredentialID) == false) && GetIDFromJSONValueTestingForExternalName(gatewayCredentialID, out r_gatewayCredentialID);
			if (r_gatewayUseExplicitCredentialID)
			{
				royalObject.GatewayCredentialMode = 4;
				royalObject.GatewayCredentialID = r_gatewayCredentialID;
				return;
			}


			string gatewayCredentialName = connection.RDSGatewayCredentialName;
			if (string.IsNullOrEmpty(gatewayCredentialName) == false)
			{
				royalObject.GatewayCredentialMode = 5;
				royalObject.GatewayCredentialName = gatewayCredentialName;
				return;
			}


			// With none of the other options, the user name and password are set when non-empty.
			// If both are empty, the credential mode keeps its default.
			string r_gatewayUserName = connection.RDSGatewaySimpleUserName;
			string r_gatewayPassword = connection.RDSGatewaySimplePassword;
			if ((string.IsNullOrEmpty(r_gatewayUserName) == false) || (string.IsNullOrEmpty(r_gatewayPassword) == false))
			{
				royalObject.GatewayCredentialMode = 3;
				if (string.IsNullOrEmpty(r_gatewayUserName) == false) { royalObject.GatewayUserName = r_gatewayUserName; }

				if (string.IsNullOrEmpty(r_gatewayPassword) == false)
				{
					royalObject.GatewayPassword = r_gatewayPassword;
				}
			}
		}

		/// <summary>
		/// Always copies the auto-fill delay and retry flag. The mapping is converted and stored in
		/// AutoFillMappingX only when it is non-empty; otherwise the connection's existing mapping
		/// is kept.
		/// </summary>
		void ConfigureWebBrowserSettings(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalWebConnection royalConnection = (TaltaBex.RoyalWebConnection)royalObject;

			royalConnection.AutoFillDelay = connection.AutoFillDelay;
			royalConnection.RetryAutoFillUntilSuccess = connection.RetryAutoFillUntilSuccess;
			if (connection.AutoFillMapping == null) { return; }
			if (connection.AutoFillMapping.Length == 0) { return; }

			string[] r_autoFillMapping = connection.AutoFillMapping.ToRoyalAutoFillMappings();
			royalConnection.AutoFillMappingX = r_autoFillMapping;
		}

		/// <summary>
		/// Copies the physical address and a positive port; zero or negative ports keep the
		/// default.
		/// </summary>
		void ConfigureVNCSettings(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalVNCConnection vnc = (TaltaBex.RoyalVNCConnection)royalObject;
			QuasaVanObject connection = jsonObject;

			string address = connection.PhysicalAddress;
			if (string.IsNullOrEmpty(address) == false) { vnc.PhysicalAddress = address; }

			int port = connection.Port;
			if (port > 0) { vnc.Port = port; }
		}

		/// <summary>
		/// Sets protocol with its default port, then a positive Port override, physical address,
		/// passive mode, key path and passphrase.
		/// </summary>
		void ConfigureFileTransferSettings(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalFileTransferConnection royalConnection = (TaltaBex.RoyalFileTransferConnection)royalObject;

			QuasaVanFileTransferConnectionTypes connectionType = connection.FileTransferConnectionType;

			// FTP, implicit SSL and explicit TLS/SSL use protocols 0–2 on port 21. SFTP and SCP
			// use 3 and 4 on port 22. An unlisted type changes neither.
			switch (connectionType)
			{
				case QuasaVanFileTransferConnectionTypes.FTP:
					royalConnection.Protocol = 0;
					royalConnection.Port = 21;
					break;
				case QuasaVanFileTransferConnectionTypes.FTPWithImplicitSSL:
					royalConnection.Protocol = 1;
					royalConnection.Port = 21;
					break;
				case QuasaVanFileTransferConnectionTypes.FTPWithExplicitTLSSSL:
					royalConnection.Protocol = 2;
					royalConnection.Port = 21;
					break;
				case QuasaVanFileTransferConnectionTypes.SFTP:
					royalConnection.Protocol = 3;
					royalConnection.Port = 22;
					break;
				case QuasaVanFileTransferConnectionTypes.SCP:
					royalConnection.Protocol = 4;
					royalConnection.Port = 22;
					break;
				default: break;
			}


			int port = connection.Port;
			if (port > 0) { royalConnection.Port = port; }


			string address = connection.PhysicalAddress;
			if (string.IsNullOrEmpty(address) == false) { royalConnection.PhysicalAddress = address; }

			// Passive mode is always copied, including false.
			royalConnection.FTPPassiveMode = connection.FTPFollowsPassiveMode;


			string privateKeyPath = connection.PrivateKeyPath;
			if (string.IsNullOrEmpty(privateKeyPath) == false) { royalConnection.PrivateKeyPath = privateKeyPath; }

			if (string.IsNullOrEmpty(connection.Passphrase) == false)
			{
				bool r_preEncrypted = this.DocumentPasswordMatchesStorelPassword;
				if (r_preEncrypted)
				{
					string r_preEncryptedPassphrase = connection.PrepPassphrase;

					if (string.IsNullOrEmpty(r_preEncryptedPassphrase) == false)
					{
						royalConnection.Passphrase_AlreadyEncrypted = r_preEncryptedPassphrase;
						return;
					}
				}

				royalConnection.Passphrase = connection.Passphrase;
			}
		}

		/// <summary>
		/// Maps the TeamViewer connection type to its store number and sets the password. The
		/// password uses the prepared value when the passwords matched and a Prep value exists,
		/// else the plain value.
		/// </summary>
		void ConfigureTeamViewerSettings(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalTeamViewerConnection royalConnection = (TaltaBex.RoyalTeamViewerConnection)royalObject;

			QuasaVanTeamViewerConnectionTypes connectionType = connection.TeamViewerConnectionType;

			switch (connectionType)
			{
				case QuasaVanTeamViewerConnectionTypes.RemoteControl:
					royalConnection.TeamViewerConnectionType = 0;
					break;
				case QuasaVanTeamViewerConnectionTypes.FileTransfer:
					royalConnection.TeamViewerConnectionType = 1;
					break;
				case QuasaVanTeamViewerConnectionTypes.Meeting:
					royalConnection.TeamViewerConnectionType = 2;
					break;
				case QuasaVanTeamViewerConnectionTypes.VPN:
					royalConnection.TeamViewerConnectionType = 3;
					break;
				case QuasaVanTeamViewerConnectionTypes.ManagementConsole:
					royalConnection.TeamViewerConnectionType = 4;
					break;
				case QuasaVanTeamViewerConnectionTypes.PromptForType:
					royalConnection.TeamViewerConnectionType = 5;
					break;
				default: break;
			}


			// The TeamViewer password is read from the general Password and PrepPassword fields.
			if (string.IsNullOrEmpty(connection.Password) == false)
			{
				bool r_preEncrypted = this.DocumentPasswordMatchesStorelPassword;
				if (r_preEncrypted)
				{
					string r_preEncryptedTeamViewerPassword = connection.PrepPassword;

					if (string.IsNullOrEmpty(r_preEncryptedTeamViewerPassword) == false)
					{
						royalConnection.TeamViewerPassword_AlreadyEncrypted = r_preEncryptedTeamViewerPassword;
						return;
					}
				}

				royalConnection.TeamViewerPassword = connection.Password;
			}
		}

		void ConfigureAppConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
		}
		void ConfigurePerformanceConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
		}

		/// <summary>
		/// Copies a positive port as the service port and always copies the HTTPS flag.
		/// </summary>
		void ConfigureVMwareConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalVMwareConnection vmware = (TaltaBex.RoyalVMwareConnection)royalObject;
			QuasaVanObject connection = jsonObject;

			int port = connection.Port;
			if (port > 0)
			{
				vmware.ServicePort = port;
			}

			vmware.UseHttps = connection.UseHttps;
		}

		/// <summary>
		/// The Hyper-V, Windows events, services and processes setups each copy UseOptimizedMode
		/// into UseCIM, including false.
		/// </summary>
		void ConfigureHyperVConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			var hyperV = (TaltaBex.RoyalHyperVConnection)royalObject;
			hyperV.UseCIM = connection.UseOptimizedMode;
		}

		void ConfigureWindowsEventsConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			var windowsEvents = (TaltaBex.RoyalWindowsEventsConnection)royalObject;
			windowsEvents.UseCIM = connection.UseOptimizedMode;
		}

		void ConfigureWindowsServicesConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			var windowsServices = (TaltaBex.RoyalWindowsServicesConnection)royalObject;
			windowsServices.UseCIM = connection.UseOptimizedMode;
		}

		void ConfigureWindowsProcessesConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
			var windowsProcesses = (TaltaBex.RoyalWindowsProcessesConnection)royalObject;
			windowsProcesses.UseCIM = connection.UseOptimizedMode;
		}

		void ConfigureTerminalServicesConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject connection,
			TaltaBex.RoyalBase royalObject
		)
		{
		}

		/// <summary>
		/// Sets the PowerShell script only when one is given, so an empty script keeps the
		/// connection's default.
		/// </summary>
		void ConfigurePowerShellConnection(
			RoyalStore store,
			RoyalFolder currentFolder,
			QuasaVanObject jsonObject,
			TaltaBex.RoyalBase royalObject
		)
		{
			TaltaBex.RoyalPowerShellConnection powershell = (TaltaBex.RoyalPowerShellConnection)royalObject;
			QuasaVanObject connection = jsonObject;

			string r_script = connection.Script;
			if (string.IsNullOrEmpty(r_script) == false)
			{
				powershell.Script = r_script;
			}
		}
	}
}
