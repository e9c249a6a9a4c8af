using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CytaTro.Utils;

namespace TaltaBex
{
    public class RoyalBase
    {
        public enum PathTypes
        {
            FullPath
        }

        static readonly Dictionary<Type, Dictionary<string, RoyalPropertyBase>> registeredProperties = new Dictionary<Type, Dictionary<string, RoyalPropertyBase>>();
        static readonly XmlSerializer customPropertiesSerializer = new XmlSerializer(typeof(List<RoyalCustomProperty>));

        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        Dictionary<string, object> temporaryValues;
        readonly List<RoyalCustomImage> customImages = new List<RoyalCustomImage>();

        public RoyalFolder Parent { get; internal set; }

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get => Get<string>(); set => Set(value); }

        public string Description { get => Get<string>(); set => Set(value); }

        public string Notes { get => NotesFromParent && Parent != null ? Parent.Notes : Get<string>(); set => Set(value); }

        public bool NotesFromParent { get => Get<bool>(); set => Set(value); }

        public bool Favorite { get => Get<bool>(); set => Set(value); }

        public string Color { get => ColorFromParent && Parent != null ? Parent.Color : Get<string>(); set => Set(value); }

        public bool ColorFromParent { get => Get<bool>(); set => Set(value); }

        public string ColorName => string.IsNullOrEmpty(Color) || Color.StartsWith("#") ? string.Empty : Color;

        public string CustomImageName { get => Get<string>(); set => Set(value); }

        public bool HasCustomImage => !string.IsNullOrEmpty(CustomImageName) || customImages.Count > 0;

        public string ExternalID { get => Get<string>(); set => Set(value); }

        public string ObjectType => GetType().Name;

        public string ObjectTypeShort => ObjectType.StartsWith("Royal") ? ObjectType.Substring(5) : ObjectType;

        public virtual RoyalStore Store => Parent?.Store;

        public DallaRex Document => GetDocument();

        public string CustomField1 { get => Get<string>(); set => Set(value); }
        public string CustomField2 { get => Get<string>(); set => Set(value); }
        public string CustomField3 { get => Get<string>(); set => Set(value); }
        public string CustomField4 { get => Get<string>(); set => Set(value); }
        public string CustomField5 { get => Get<string>(); set => Set(value); }
        public string CustomField6 { get => Get<string>(); set => Set(value); }
        public string CustomField7 { get => Get<string>(); set => Set(value); }
        public string CustomField8 { get => Get<string>(); set => Set(value); }
        public string CustomField9 { get => Get<string>(); set => Set(value); }
        public string CustomField10 { get => Get<string>(); set => Set(value); }
        public string CustomField11 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField12 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField13 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField14 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField15 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField16 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField17 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField18 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField19 { get => GetEncrypted(); set => SetEncrypted(value); }
        public string CustomField20 { get => GetEncrypted(); set => SetEncrypted(value); }
        public bool CustomField1FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField2FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField3FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField4FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField5FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField6FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField7FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField8FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField9FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField10FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField11FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField12FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField13FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField14FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField15FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField16FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField17FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField18FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField19FromParent { get => Get<bool>(); set => Set(value); }
        public bool CustomField20FromParent { get => Get<bool>(); set => Set(value); }
        public string CustomField11_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField11)); set => Set(value, nameof(CustomField11)); }
        public string CustomField12_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField12)); set => Set(value, nameof(CustomField12)); }
        public string CustomField13_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField13)); set => Set(value, nameof(CustomField13)); }
        public string CustomField14_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField14)); set => Set(value, nameof(CustomField14)); }
        public string CustomField15_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField15)); set => Set(value, nameof(CustomField15)); }
        public string CustomField16_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField16)); set => Set(value, nameof(CustomField16)); }
        public string CustomField17_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField17)); set => Set(value, nameof(CustomField17)); }
        public string CustomField18_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField18)); set => Set(value, nameof(CustomField18)); }
        public string CustomField19_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField19)); set => Set(value, nameof(CustomField19)); }
        public string CustomField20_AlreadyEncrypted { get => Get<string>(null, nameof(CustomField20)); set => Set(value, nameof(CustomField20)); }

        public List<RoyalCustomProperty> CustomPropertiesList
        {
            get => CustomPropertiesFromParent && Parent != null ? Parent.CustomPropertiesList : DecodeCustomPropertiesList(GetEncrypted("CustomProperties"));
            set => SetEncrypted(EncodeCustomPropertiesList(value), "CustomProperties");
        }

        public bool CustomPropertiesFromParent { get => Get<bool>(); set => Set(value); }

        public string CustomProperties_AlreadyEncrypted { get => Get<string>(null, "CustomProperties"); set => Set(value, "CustomProperties"); }

        public Dictionary<string, RoyalPropertyBase> RegisteredProperties => GetRegisteredProperties(GetType());

        public string DisplayName => string.IsNullOrEmpty(Name) ? ObjectTypeShort : Name;

        internal void CopyValuesFrom(RoyalBase other)
        {
            foreach (KeyValuePair<string, object> pair in other.values)
                values[pair.Key] = pair.Value;
        }

        public DallaRex GetDocument()
        {
            RoyalBase current = this;
            while (current != null && !(current is DallaRex))
                current = current.Parent;
            return (DallaRex)current;
        }

        public List<RoyalCustomImage> GetCustomImages()
        {
            return customImages;
        }

        public static string EncodeCustomPropertiesList(List<RoyalCustomProperty> customProperties)
        {
            if (customProperties == null)
                return null;
            using (StringWriter writer = new StringWriter())
            {
                customPropertiesSerializer.Serialize(writer, customProperties);
                return writer.ToString();
            }
        }

        public static List<RoyalCustomProperty> DecodeCustomPropertiesList(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
                return new List<RoyalCustomProperty>();
            using (StringReader reader = new StringReader(encoded))
                return (List<RoyalCustomProperty>)customPropertiesSerializer.Deserialize(reader);
        }

        protected T Get<T>(T defaultValue = default, [CallerMemberName] string name = null)
        {
            object value;
            if (temporaryValues != null && temporaryValues.TryGetValue(name, out value) && value is T)
                return (T)value;
            return values.TryGetValue(name, out value) && value is T ? (T)value : defaultValue;
        }

        protected void Set<T>(T value, [CallerMemberName] string name = null)
        {
            (temporaryValues ?? values)[name] = value;
        }

        protected string GetEncrypted([CallerMemberName] string name = null)
        {
            string stored = Get<string>(null, name);
            if (string.IsNullOrEmpty(stored))
                return stored;
            try
            {
                return Decrypt(GetSecurityInterface(), GetDocument()?.Password, stored);
            }
            catch
            {
                return string.Empty;
            }
        }

        protected void SetEncrypted(string value, [CallerMemberName] string name = null)
        {
            Set(string.IsNullOrEmpty(value) ? value : Encrypt(GetSecurityInterface(), GetDocument()?.Password, value), name);
        }

        IRoyalSecurityInterface GetSecurityInterface()
        {
            return GetDocument()?.SecurityInterface ?? DallaRex.DefaultSecurityInterface;
        }

        internal static string Encrypt(IRoyalSecurityInterface securityInterface, string password, string value)
        {
            return string.IsNullOrEmpty(password) ? securityInterface.Encrypt(value, true, null) : securityInterface.Encrypt(value, false, password);
        }

        internal static string Decrypt(IRoyalSecurityInterface securityInterface, string password, string value)
        {
            return string.IsNullOrEmpty(password) ? securityInterface.Decrypt(value, true, null) : securityInterface.Decrypt(value, false, password);
        }

        IEnumerable<string> SecretNames => RegisteredProperties.Values.OfType<RoyalPasswordProperty>().Select(p => p.Name).Append("CustomProperties");

        internal IEnumerable<string> GetEncryptedValues()
        {
            return SecretNames.Select(name => Get<string>(null, name)).Where(v => !string.IsNullOrEmpty(v));
        }

        internal void ReEncrypt(IRoyalSecurityInterface oldInterface, string oldPassword, IRoyalSecurityInterface newInterface, string newPassword)
        {
            foreach (string name in SecretNames)
            {
                object stored;
                if (values.TryGetValue(name, out stored) && stored is string text && text.Length > 0)
                    values[name] = Encrypt(newInterface, newPassword, Decrypt(oldInterface, oldPassword, text));
            }
        }

        static Dictionary<string, RoyalPropertyBase> GetRegisteredProperties(Type type)
        {
            lock (registeredProperties)
            {
                Dictionary<string, RoyalPropertyBase> result;
                if (registeredProperties.TryGetValue(type, out result))
                    return result;
                result = new Dictionary<string, RoyalPropertyBase>();
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo property in properties)
                {
                    if (!property.CanRead || property.GetIndexParameters().Length > 0 || property.Name.EndsWith("_AlreadyEncrypted") || !IsSimpleType(property.PropertyType))
                        continue;
                    bool isPassword = properties.Any(p => p.Name == property.Name + "_AlreadyEncrypted");
                    RoyalPropertyBase registered = isPassword ? new RoyalPasswordProperty() : new RoyalPropertyBase();
                    registered.Name = property.Name;
                    registered.FriendlyName = property.Name;
                    registered.Category = property.DeclaringType.Name;
                    registered.IsCommonField = property.DeclaringType == typeof(RoyalBase);
                    registered.IsHiddenProperty = !property.CanWrite || property.Name == nameof(ID) || property.Name.EndsWith("FromParent");
                    result[property.Name] = registered;
                }
                registeredProperties[type] = result;
                return result;
            }
        }

        static bool IsSimpleType(Type type)
        {
            return type == typeof(string) || type == typeof(bool) || type == typeof(int) || type == typeof(Guid) || type.IsEnum;
        }

        public IEnumerable<RoyalPropertyBase> GetAllPropertyNames(string prefix, bool includeHidden)
        {
            return RegisteredProperties.Values.Where(p => (includeHidden || !p.IsHiddenProperty) && p.Name.StartsWith(prefix ?? string.Empty)).OrderBy(p => p);
        }

        public IEnumerable<string> GetAllCategories()
        {
            return RegisteredProperties.Values.Where(p => !p.IsHiddenProperty).Select(p => p.Category).Distinct();
        }

        public bool PropertyHasDefaultValue(string name)
        {
            object value;
            if (!values.TryGetValue(name, out value) || value == null)
                return true;
            PropertyInfo property = GetType().GetProperty(name);
            object defaultValue = property != null && property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
            return Equals(value, defaultValue) || (value is string text && text.Length == 0);
        }

        public string GetPropertyValueByName(string name)
        {
            if (!RegisteredProperties.ContainsKey(name))
                throw new ArgumentException(name, nameof(name));
            object value = GetPropertyValue<object>(name, null);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public bool SetPropertyValueByName(string name, string value)
        {
            PropertyInfo property = string.IsNullOrEmpty(name) ? null : GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanWrite || !IsSimpleType(property.PropertyType))
                return false;
            try
            {
                object converted;
                if (property.PropertyType == typeof(string))
                    converted = value;
                else if (property.PropertyType == typeof(Guid))
                    converted = Guid.Parse(value);
                else if (property.PropertyType.IsEnum)
                    converted = Enum.Parse(property.PropertyType, value, true);
                else
                    converted = Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
                property.SetValue(this, converted);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public T GetPropertyValue<T>(string name, T defaultValue)
        {
            PropertyInfo property = string.IsNullOrEmpty(name) ? null : GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            object value;
            if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
                value = property.GetValue(this);
            else if (!(temporaryValues != null && temporaryValues.TryGetValue(name, out value)) && !values.TryGetValue(name, out value))
                return defaultValue;
            return value is T typed ? typed : defaultValue;
        }

        public T GetTempPropertyValue<T>(string name, T defaultValue)
        {
            object value;
            if (temporaryValues != null && temporaryValues.TryGetValue(name, out value) && value is T)
                return (T)value;
            return GetPropertyValue(name, defaultValue);
        }

        public void SetTempPropertyValue<T>(string name, T value)
        {
            BeginTemporaryMode();
            temporaryValues[name] = value;
        }

        public void BeginTemporaryMode()
        {
            if (temporaryValues == null)
                temporaryValues = new Dictionary<string, object>();
        }

        public void EndTemporaryMode(bool discardChanges)
        {
            if (temporaryValues != null && !discardChanges)
            {
                foreach (KeyValuePair<string, object> pair in temporaryValues)
                    values[pair.Key] = pair.Value;
            }
            temporaryValues = null;
        }

        public T TemporaryGet<T>(Func<T> getter)
        {
            BeginTemporaryMode();
            return getter();
        }

        public void TemporaryAction(Action action)
        {
            BeginTemporaryMode();
            action();
        }

        public Task<bool> CheckRequirements()
        {
            DallaRex document = GetDocument();
            return Task.FromResult(document == null || !DallaRex.TestFilePassword(document));
        }

        public virtual CredentialInfo GetEffectiveCredential(bool promptIfMissing = false, string context = "")
        {
            return null;
        }

        public virtual Task<CredentialInfo> GetEffectiveCredential(bool promptIfMissing, string context, bool resolveDynamic)
        {
            return Task.FromResult(GetEffectiveCredential(promptIfMissing, context));
        }
    }
}
