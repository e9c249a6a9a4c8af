/*
 * Holds one template definition, filled either from an XML element's attributes and trimmed text
 * or from a copy of another entry. Copy makes a duplicate whose Id and DisplayName avoid clashes
 * with existing templates, calling createUniqueName once for each. Ids are checked against all the
 * given templates, but display names only against those with the same ObjectType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MelteNex.XF.Settings
{
public class TemplateEntry
{
    public string Id { get; set; }
    public string ObjectType { get; set; }
    public string DisplayName { get; set; }
    public string Template { get; set; }
    public string StripRDGInfoStartingAtString { get; set; }
    public TemplateModes TemplateMode { get; set; }
    public string AppStoreURL { get; set; }
    public string ImplementationFullType { get; set; }
    public bool CopyPasswordPossible { get; set; }

    public TemplateEntry()
    {
        AppStoreURL = string.Empty;
    }

    /// <summary>
    /// ID, Mode, DisplayName and ObjectType must be present, since reading .Value on a missing
    /// attribute throws NullReferenceException, and Mode must parse as an integer. Missing optional
    /// attributes leave their property null.
    /// </summary>
    public TemplateEntry(XElement element, string thisOs)
    {
        Id = element.Attribute("ID").Value;

        TemplateMode = (TemplateModes)int.Parse(element.Attribute("Mode").Value);
        Template = element.Value.Trim();
        DisplayName = element.Attribute("DisplayName").Value;
        ObjectType = element.Attribute("ObjectType").Value;
        StripRDGInfoStartingAtString = element.Attribute("StripRDGInfoStartingAtString")?.Value;

        // ToLower makes the match case-insensitive, and a missing attribute yields null, so the
        // result is false.
        CopyPasswordPossible = element.Attribute("CredentialsHandling")?.Value?.ToLower() == "refparam";

        string keyName;

        // Any value other than "Android" reads the iOS key.
        if (thisOs == "Android")
            keyName = "AppStoreURLAndroid";
        else
            keyName = "AppStoreURLiOS";

        var appStoreAttribute = element.Attribute(keyName);
        // An absent attribute leaves AppStoreURL null here, while the parameterless constructor
        // sets it to an empty string.
        AppStoreURL = appStoreAttribute != null ? appStoreAttribute.Value : null;

        var implementationFullType = element.Attribute("ImplementationFullType");
        ImplementationFullType = implementationFullType?.Value;
    }

    public TemplateEntry Copy(IEnumerable<TemplateEntry> otherTemplates)
    {
        // AppStoreURL keeps the constructor's empty string and StripRDGInfoStartingAtString stays
        // null, because neither is copied.
        var copy = new TemplateEntry();

        copy.Id = createUniqueName(this.Id, otherTemplates.Select(x => x.Id));
        copy.ObjectType = this.ObjectType;
        copy.DisplayName = createUniqueName(this.DisplayName, otherTemplates.Where(a => a.ObjectType == this.ObjectType).Select(x => x.DisplayName));
        copy.Template = this.Template;
        copy.TemplateMode = this.TemplateMode;
        copy.CopyPasswordPossible = this.CopyPasswordPossible;
        copy.ImplementationFullType = this.ImplementationFullType;

        return copy;
    }

    private static string createUniqueName(string name, IEnumerable<string> collections)
    {
        if (!name.StartsWith("Copy_of_"))
            name = "Copy_of_" + name;

        // Trailing zeros and spaces are removed, so "Copy_of_A 0" becomes "Copy_of_A".
        name = name.TrimEnd('0', ' ').TrimEnd(' ');

        var hashset = new HashSet<string>(collections);
        string retName = name;
        int n = 2;
        // Given existing "Copy_of_A" and "Copy_of_A 2", the loop returns "Copy_of_A 3", and it
        // ends because the set is finite.
        while (true)
        {
            if (hashset.Contains(retName))
            {
                retName = string.Format("{0} {1}", name, n);
                n++;
            }
            else
            {
                return retName;
            }
        }
    }
}
}
