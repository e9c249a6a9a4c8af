/*
 * Maps a property-list XML document onto objects for XmlSerializer. The root element carries a
 * decimal version attribute and one dict, whose Items array keeps key strings and nested dict
 * elements in document order. Each nested dict in the same way mixes key strings with real values
 * read as decimal.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace CytaTro.Utils.MimeRo.External
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class plist
    {
        private plistDict dictField;

        private decimal versionField;

        public plistDict dict
        {
            get => dictField;
            set => dictField = value;
        }

        [XmlAttribute]
        public decimal version
        {
            get => versionField;
            set => versionField = value;
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class plistDict
    {
        private object[] itemsField;

        /// <summary>
        /// Two XmlElement attributes on one object array keep both element kinds in a single list
        /// in their original order, so a reader can pair each key with the entry that follows it.
        /// </summary>
        [XmlElement("dict", typeof(plistDictDict))]
        [XmlElement("key", typeof(string))]
        public object[] Items
        {
            get => itemsField;
            set => itemsField = value;
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class plistDictDict
    {
        private object[] itemsField;

        [XmlElement("key", typeof(string))]
        [XmlElement("real", typeof(decimal))]
        public object[] Items
        {
            get => itemsField;
            set => itemsField = value;
        }
    }
}
