using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace CytaTro.Utils
{
    public static class RUSerialization
    {
        public static T Deserialize<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            byte[] data = Encoding.UTF8.GetBytes(xml);
            using (MemoryStream ms = new MemoryStream(data))
            using (StreamReader sr = new StreamReader(ms))
            {
                return (T)serializer.Deserialize(sr);
            }
        }

        public static string Serialize<T>(T obj)
        {
            byte[] data;
            string rtn;

            using (StreamWriter sw = new StreamWriter(new MemoryStream(), Encoding.UTF8))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(sw, obj);
                data = ((MemoryStream)sw.BaseStream).ToArray();
                // Trim removes surrounding whitespace from the text; the UTF-8 byte order mark, if
                // present, becomes U+FEFF, which Trim does not remove.
                rtn = Encoding.UTF8.GetString(data, 0, data.Length).Trim();
            }

            return rtn;
        }
    }

    public static class ShortUUID
    {
        /// <summary>
        /// Accepts only 26-character strings and throws for any other length; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public static Guid ToGuid( string shortUUID )
        {
            Guid rtn;

            if( shortUUID.Length != 26 )
            {
                throw new ArgumentOutOfRangeException( "shortUUID", "Not the correct length to be a ShortUUID." );
            }

            String hex = ToBase16( Base32.FromBase32String( shortUUID ) ).ToLower();

            rtn = Guid.Parse( hex );

            return rtn;
        }

        private static String ToBase16( byte[] bytes )
        {
            string rtn = BitConverter.ToString( bytes );
            return rtn.Replace( "-", string.Empty );
        }

        public static String ToShortUUID( Guid guid )
        {
            string s = guid.ToString();
            byte[] b = ToBytes(s);
            string rtn = Base32.ToBase32String( b );
            // Lowercases the output, so ToGuid must accept lowercase input.
            rtn = rtn.ToLower();
            return rtn;
        }

        /// <summary>
        /// Parses pairs of hex digits, e.g. "0a1b" gives bytes 0x0A, 0x1B; the Guid's 32 digits
        /// give 16 bytes.
        /// </summary>
        private static byte[] ToBytes( string s )
        {
            s =  s.Replace( "-", string.Empty );
            int len = s.Length;
            byte[] rtn;
            int i;

            rtn = new byte[len / 2];

            for( i = 0; i < len; i += 2 )
            {
                rtn[i / 2] = Convert.ToByte( s.Substring( i, 2 ), 16 );
            }

            return rtn;
        }
    }
}
