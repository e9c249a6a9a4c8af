using CytaTro.Utils;
using TaltaBex;
using QuasaVan;
using System;
using System.Collections.Generic;

/// <summary>
/// A JSON document encryptor.
/// </summary>
internal class DocumentPasswordEncryptor
{
	/// <summary>
	/// The JSON document to encrypt.
	/// </summary>
	private readonly QuasaVanDocument document;

	/// <summary>
	/// The security interface that is used to encrypt the JSON document.
	/// </summary>
	private readonly IRoyalSecurityInterface securityInterface;

	/// <summary>
	/// The password that is used to prepare encrypted values.
	/// </summary>
	private readonly string password;

	/// <summary>
	/// A cache of plain values and their encrypted forms.
	/// </summary>
	private readonly Dictionary<string, string> encryptedValues = new Dictionary<string, string>();

	private static readonly Dictionary<QuasaVanCustomPropertyTypes, string> TextPropertyTypes = new Dictionary<QuasaVanCustomPropertyTypes, string>
	{
		{ QuasaVanCustomPropertyTypes.Text, RoyalCustomProperty.TYPE_STRING },
		{ QuasaVanCustomPropertyTypes.Protected, RoyalCustomProperty.TYPE_ENCRYPTEDSTRING },
		{ QuasaVanCustomPropertyTypes.URL, RoyalCustomProperty.TYPE_URL },
		{ QuasaVanCustomPropertyTypes.Email, RoyalCustomProperty.TYPE_EMAIL },
		{ QuasaVanCustomPropertyTypes.Address, RoyalCustomProperty.TYPE_ADDRESS },
		{ QuasaVanCustomPropertyTypes.Phone, RoyalCustomProperty.TYPE_PHONE },
	};

	/// <summary>
	/// Gets the JSON document to encrypt.
	/// </summary>
	internal QuasaVanDocument Document => document;

	/// <summary>
	/// Gets the security interface that is used to encrypt the JSON document.
	/// </summary>
	internal IRoyalSecurityInterface SecurityInterface => securityInterface;

	/// <summary>
	/// Gets the password that is used to prepare encrypted values.
	/// </summary>
	internal string Password => password;

	/// <summary>
	/// Initializes a new instance of the DocumentPasswordEncryptor class.
	/// </summary>
	internal DocumentPasswordEncryptor(QuasaVanDocument jsonDocument, DallaRex dallaRex)
	{
		if (jsonDocument == null)
		{
			throw new ArgumentNullException(StringResources.Lookup(19025));
		}
		document = jsonDocument;
		// A null dallaRex yields a null interface, so it fails with the same exception type
		// as a document without one.
		IRoyalSecurityInterface documentSecurityInterface = ((dallaRex != null) ? dallaRex.SecurityInterface : null);
		if (documentSecurityInterface == null)
		{
			throw new ArgumentNullException(StringResources.Lookup(17836));
		}
		securityInterface = documentSecurityInterface;
		// Password may be null or empty; EncryptValue then uses the Encrypt call that takes no
		// password.
		password = dallaRex.Password;
	}

	/// <summary>
	/// Encrypts values in the JSON data.
	/// </summary>
	public void EncryptAllPasswords()
	{
		// This is set on the document before any value is prepared, so the document carries the
		// password its encrypted values were made with.
		Document.DocumentPasswordUsedForEncryptionOfPreparedValues = Password;
		QuasaVanObject[] rootObjects = RootObjectsProvider.Get(Document);
		if (rootObjects != null)
		{
			foreach (QuasaVanObject rootObject in rootObjects)
			{
				EncryptObject(rootObject);
			}
		}
		// The cache is keyed by plain values, so it is emptied once the pass ends rather than kept
		// between calls.
		encryptedValues.Clear();
	}

	/// <summary>
	/// Encrypts a QuasaVan object and its nested objects.
	/// </summary>
	private void EncryptObject(QuasaVanObject jsonObject)
	{
		// Each step has its own try, so one failing field neither stops the remaining fields nor
		// the descent into nested objects.
		try
		{
			EncryptCustomProperties(jsonObject);
		}
		catch
		{
		}
		try
		{
			EncryptCustomFields(jsonObject);
		}
		catch
		{
		}
		try
		{
			EncryptPassword(jsonObject);
		}
		catch
		{
		}
		try
		{
			EncryptSecureGatewayPassword(jsonObject);
		}
		catch
		{
		}
		try
		{
			EncryptRemoteDesktopGatewayPassword(jsonObject);
		}
		catch
		{
		}
		try
		{
			EncryptKeyFilePassphrase(jsonObject);
		}
		catch
		{
		}
		// Nested objects are handled after the object's own fields, depth first, with no depth
		// limit.
		QuasaVanObject[] nestedObjects = NestedObjectsProvider.Get(jsonObject);
		if (nestedObjects != null)
		{
			foreach (QuasaVanObject nestedObject in nestedObjects)
			{
				EncryptObject(nestedObject);
			}
		}
	}

	/// <summary>
	/// Encrypts a QuasaVan object's Password property.
	/// </summary>
	private void EncryptPassword(QuasaVanObject jsonObject)
	{
		string value = MainPasswordReader.Read(jsonObject);
		// Null or empty values are left untouched rather than replaced with an encrypted value.
		if (!string.IsNullOrEmpty(value))
		{
			jsonObject.PrepPassword = EncryptValue(value);
		}
	}

	/// <summary>
	/// Encrypts a QuasaVan object's SecureGatewayPassword property.
	/// </summary>
	private void EncryptSecureGatewayPassword(QuasaVanObject jsonObject)
	{
		string value = SecureGatewayPasswordReader.Read(jsonObject);
		if (!string.IsNullOrEmpty(value))
		{
			jsonObject.PrepSecureGatewayPassword = EncryptValue(value);
		}
	}

	/// <summary>
	/// Encrypts a QuasaVan object's RemoteDesktopGatewayPassword property.
	/// </summary>
	private void EncryptRemoteDesktopGatewayPassword(QuasaVanObject jsonObject)
	{
		string value = RemoteDesktopGatewayPasswordReader.Read(jsonObject);
		if (!string.IsNullOrEmpty(value))
		{
			jsonObject.PrepRDSGatewaySimplePassword = EncryptValue(value);
		}
	}

	/// <summary>
	/// Encrypts a QuasaVan object's KeyFilePassphrase property.
	/// </summary>
	private void EncryptKeyFilePassphrase(QuasaVanObject jsonObject)
	{
		string value = KeyFilePassphraseReader.Read(jsonObject);
		if (!string.IsNullOrEmpty(value))
		{
			jsonObject.PrepPassphrase = EncryptValue(value);
		}
	}

	/// <summary>
	/// Encrypts a QuasaVan object's custom fields.
	/// </summary>
	private void EncryptCustomFields(QuasaVanObject jsonObject)
	{
		// Custom fields 11 to 20 follow the same rule as the passwords: only non-empty values are
		// replaced.
		if (!string.IsNullOrEmpty(CustomField11Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField11 = EncryptValue(CustomField11Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField12Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField12 = EncryptValue(CustomField12Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField13Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField13 = EncryptValue(CustomField13Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField14Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField14 = EncryptValue(CustomField14Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField15Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField15 = EncryptValue(CustomField15Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField16Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField16 = EncryptValue(CustomField16Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField17Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField17 = EncryptValue(CustomField17Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField18Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField18 = EncryptValue(CustomField18Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField19Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField19 = EncryptValue(CustomField19Reader.Read(jsonObject));
		}
		if (!string.IsNullOrEmpty(CustomField20Reader.Read(jsonObject)))
		{
			jsonObject.PrepCustomField20 = EncryptValue(CustomField20Reader.Read(jsonObject));
		}
	}

	/// <summary>
	/// Encrypts a QuasaVan object's custom properties.
	/// </summary>
	private void EncryptCustomProperties(QuasaVanObject jsonObject)
	{
		List<RoyalCustomProperty> customProperties = ConvertCustomProperties(CustomPropertiesReader.Read(jsonObject));
		// The conversion can return an empty list when every entry is skipped; the existing value
		// is then kept.
		if (customProperties != null && customProperties.Count > 0)
		{
			jsonObject.PrepCustomProperties = EncodeCustomProperties(customProperties);
		}
	}

	/// <summary>
	/// Encodes and encrypts a list of custom properties.
	/// </summary>
	private string EncodeCustomProperties(List<RoyalCustomProperty> customProperties)
	{
		// An empty list yields null rather than an encrypted empty encoding.
		if (customProperties != null && customProperties.Count == 0)
		{
			return null;
		}
		string encoded = RoyalBase.EncodeCustomPropertiesList(customProperties);
		if (string.IsNullOrEmpty(encoded))
		{
			return null;
		}
		return EncryptValue(encoded);
	}

	/// <summary>
	/// Converts QuasaVan custom properties into custom properties.
	/// </summary>
	/// <param name="jsonCustomProperties">
	/// The QuasaVan custom properties to convert.
	/// </param>
	/// <returns>The converted custom properties.</returns>
	internal static List<RoyalCustomProperty> ConvertCustomProperties(QuasaVanCustomProperty[] jsonCustomProperties)
	{
		// Null or empty input gives null, not an empty list.
		if (jsonCustomProperties == null || jsonCustomProperties.Length == 0)
		{
			return null;
		}
		List<RoyalCustomProperty> customProperties = new List<RoyalCustomProperty>();
		foreach (QuasaVanCustomProperty jsonCustomProperty in jsonCustomProperties)
		{
			QuasaVanCustomPropertyTypes type = CustomPropertyTypeReader.Read(jsonCustomProperty);
			string name = CustomPropertyNameReader.Read(jsonCustomProperty);
			// An entry without a name is forced to Text with a fixed name from the string
			// resources, whatever type it declared.
			if (string.IsNullOrEmpty(name))
			{
				type = QuasaVanCustomPropertyTypes.Text;
				name = StringResources.Lookup(17853);
			}
			string value = CustomPropertyStringValueReader.Read(jsonCustomProperty);
			// Null values become empty strings, so a missing object value still passes the string
			// check for the text-like types below.
			if (value == null)
			{
				value = string.Empty;
			}
			object objectValue = CustomPropertyObjectValueReader.Read(jsonCustomProperty);
			if (objectValue == null)
			{
				objectValue = string.Empty;
			}
			// A fresh identifier is made on every conversion, so converting the same input twice
			// gives different IDs.
			string id = Guid.NewGuid().ToString();
			RoyalCustomProperty customProperty = null;
			if (type == QuasaVanCustomPropertyTypes.Header)
			{
				// The header text prefers the string value and falls back to the object value; a
				// header with neither is dropped.
				string headerText = !string.IsNullOrEmpty(value) ? value : objectValue as string;
				if (string.IsNullOrEmpty(headerText))
				{
					continue;
				}
				customProperty = RoyalCustomProperty.CreateHeaderProperty(id, headerText);
			}
			else if (type == QuasaVanCustomPropertyTypes.Text || type == QuasaVanCustomPropertyTypes.Protected || type == QuasaVanCustomPropertyTypes.URL || type == QuasaVanCustomPropertyTypes.Phone || type == QuasaVanCustomPropertyTypes.Email || type == QuasaVanCustomPropertyTypes.Address)
			{
				// Text-like types keep only string object values; a bool or DateTime object value
				// drops the entry.
				if (!(objectValue is string))
				{
					continue;
				}
				customProperty = RoyalCustomProperty.CreateProperty(TextPropertyTypes[type], id, name, value);
			}
			else if (type == QuasaVanCustomPropertyTypes.YesNo)
			{
				bool boolValue = false;
				// This accepts a bool or a string that bool.TryParse understands, such as "True"
				// or "false"; "yes" or "1" drops the entry.
				if (objectValue is bool yesNo)
				{
					boolValue = yesNo;
				}
				else if (!(objectValue is string boolText) || !bool.TryParse(boolText, out boolValue))
				{
					continue;
				}
				customProperty = RoyalCustomProperty.CreateBooleanProperty(id, name, boolValue);
			}
			else if (type == QuasaVanCustomPropertyTypes.Date)
			{
				DateTime dateValue = DateTime.MinValue;
				// This accepts a DateTime or a string that DateTime.TryParse reads under the
				// current culture; anything else drops the entry.
				if (objectValue is DateTime date)
				{
					dateValue = date;
				}
				else if (!(objectValue is string dateText) || !DateTime.TryParse(dateText, out dateValue))
				{
					continue;
				}
				customProperty = RoyalCustomProperty.CreateDateProperty(id, name, dateValue);
			}
			// Types not handled above leave customProperty null and are dropped without error.
			if (customProperty != null)
			{
				customProperties.Add(customProperty);
			}
		}
		return customProperties;
	}

	/// <summary>
	/// Encrypts a value.
	/// </summary>
	private string EncryptValue(string value)
	{
		// Empty strings are returned unchanged and are never cached or passed to the security
		// interface.
		if (value == string.Empty)
		{
			return string.Empty;
		}
		string encrypted;
		// Equal plain values reuse one result, so two objects sharing a password get the same
		// encrypted string and Encrypt runs only once for it.
		if (encryptedValues.TryGetValue(value, out encrypted))
		{
			return encrypted;
		}
		// The overload depends only on Password, which is fixed for the instance, so a cached
		// result stays valid for the whole pass.
		encrypted = string.IsNullOrEmpty(Password) ? SecurityInterface.Encrypt(value, true, null) : SecurityInterface.Encrypt(value, false, Password);
		encryptedValues[value] = encrypted;
		return encrypted;
	}
}
