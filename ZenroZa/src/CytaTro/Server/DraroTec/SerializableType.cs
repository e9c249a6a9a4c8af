/*
 * Wraps a Type so it can be written to XML as the text of its full name and read back through
 * Type.GetType, with implicit conversions to and from Type and equality defined by the wrapped
 * Type.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CytaTro.Server.DraroTec
{
    [DataContract()]
    public class SerializableType
    {
        [XmlIgnore()]
        public Type type;

        [XmlText()]
        public string TypeString
        {
            get
            {
                return type == null ? null : type.FullName;
            }

            set
            {
                if (value == null)
                {
                    this.type = null;
                }
                else
                {
                    // Type.GetType returns null for a name it cannot resolve; with no assembly
                    // part in the name, as FullName has none, it searches only the calling
                    // assembly and the core library.
                    this.type = Type.GetType(value);
                }
            }
        }

        public SerializableType()
        {
            this.type = null;
        }

        public SerializableType(Type t)
        {
            this.type = t;
        }

        public static implicit operator Type(SerializableType stype)
        {
            return stype.type;
        }

        public static implicit operator SerializableType(Type t)
        {
            return new SerializableType(t);
        }

        public static bool operator ==(SerializableType a, SerializableType b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // Two different references are equal only if both are non-null and wrap the same Type,
            // so two wrappers of null types compare equal.
            return ((object)a != null) && ((object)b != null) && a.type == b.type;
        }

        public static bool operator !=(SerializableType a, SerializableType b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            return type.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (!(obj is SerializableType p))    
                return false;

            return this.type == p.type;
        }

        public bool Equals(SerializableType p)
        {
            if (p is null)
                return false;

            return this.type == p.type;
        }

    }
}
