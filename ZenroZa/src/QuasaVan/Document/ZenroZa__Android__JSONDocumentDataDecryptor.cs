using TaltaBex;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuasaVan.Document
{
	/// <summary>
	/// The result of importing a JSON document.
	/// </summary>
	public class QuasaVanDocumentImportResult
	{
		private IEnumerable<Guid> importedRootObjectIds;

		private IEnumerable<Exception> ignoredExceptions;

		private IEnumerable<string> royalPropertyNames;

		private DallaRex importedDocument;

		/// <summary>
		/// Gets or sets the IDs of QuasaVan template and root object instances imported from a JSON
		/// document.
		/// </summary>
		public IEnumerable<Guid> IDsOfImportedRootObjects
		{
			get
			{
				// An unset collection reads as an empty array, never null, and each such read
				// makes a new array.
				if (importedRootObjectIds == null)
				{
					return new Guid[0];
				}
				return importedRootObjectIds;
			}
			set
			{
				importedRootObjectIds = value;
			}
		}

		/// <summary>
		/// Gets or sets a collection of exceptions that were ingored but should nevertheless be communicated to the user.
		/// </summary>
		public IEnumerable<Exception> IgnoredExceptions
		{
			get
			{
				if (ignoredExceptions == null)
				{
					return new Exception[0];
				}
				return ignoredExceptions;
			}
			set
			{
				ignoredExceptions = value;
			}
		}

		/// <summary>
		/// Gets or sets the QuasaVan property names that were imported from the JSON document.
		/// </summary>
		public IEnumerable<string> RoyalPropertyNames
		{
			get
			{
				if (royalPropertyNames == null)
				{
					return new string[0];
				}
				return royalPropertyNames;
			}
			set
			{
				royalPropertyNames = value;
			}
		}

		/// <summary>
		/// Gets or sets the imported DallaRex instance.
		/// </summary>
		public DallaRex ImportedDocument
		{
			get
			{
				return importedDocument;
			}
			set
			{
				importedDocument = value;
			}
		}
	}

	/// <summary>
	/// Utility methods for RoyalDynamicCredential and QuasaVanDynamicCredential.
	/// </summary>
	public static class QuasaVanDynamicCredentialUtils
	{
		/// <summary>
		/// Gets credential information from a TaltaBex.RoyalDynamicCredential instance.
		/// </summary>
		/// <param name="royalDynamicCredential">The TaltaBex.RoyalDynamicCredential instance from which
		/// to retrieve dynamic credential information.</param>
		/// <param name="jsonDynamicCredential">
		/// A QuasaVan.QuasaVanDynamicCredential instance. May be null.
		/// </param>
		/// <returns>CredentialInfo instance.</returns>
		public static CredentialInfo GetCredentialInfo(RoyalDynamicCredential royalDynamicCredential, QuasaVanDynamicCredential jsonDynamicCredential)
		{
			// royalDynamicCredential must not be null, because its values are read first as the
			// defaults.
			string userName = royalDynamicCredential.UserName;
			string text = royalDynamicCredential.Password;
			string privateKeyPath = royalDynamicCredential.PrivateKeyPath;
			byte[] privateKeyContent = royalDynamicCredential.PrivateKeyContent;
			string text2 = royalDynamicCredential.Passphrase;
			// Each supplied value replaces the default only when it is non-empty, so an empty
			// string in the JSON credential keeps the stored value.
			if (jsonDynamicCredential != null)
			{
				if (!string.IsNullOrEmpty(DynamicCredentialUserNameReader.Read(jsonDynamicCredential)))
				{
					userName = DynamicCredentialUserNameReader.Read(jsonDynamicCredential);
				}
				if (!string.IsNullOrEmpty(DynamicCredentialPasswordReader.Read(jsonDynamicCredential)))
				{
					text = DynamicCredentialPasswordReader.Read(jsonDynamicCredential);
				}
				// Key content wins over a key path: when content is supplied the path is not
				// overridden, and the default path is passed on beside the new content.
				if (!string.IsNullOrEmpty(DynamicCredentialPrivateKeyContentReader.Read(jsonDynamicCredential)))
				{
					// The content text is stored as its UTF-8 bytes; a key of 10 ASCII characters
					// gives 10 bytes.
					privateKeyContent = Encoding.UTF8.GetBytes(DynamicCredentialPrivateKeyContentReader.Read(jsonDynamicCredential));
				}
				else if (!string.IsNullOrEmpty(DynamicCredentialPrivateKeyPathReader.Read(jsonDynamicCredential)))
				{
					privateKeyPath = DynamicCredentialPrivateKeyPathReader.Read(jsonDynamicCredential);
				}
				if (!string.IsNullOrEmpty(DynamicCredentialPassphraseReader.Read(jsonDynamicCredential)))
				{
					text2 = DynamicCredentialPassphraseReader.Read(jsonDynamicCredential);
				}
			}
			// The ID always comes from royalDynamicCredential, never from the JSON credential.
			return new CredentialInfo(userName, text, privateKeyPath, privateKeyContent, text2, royalDynamicCredential.ID, false);
		}
	}
}
