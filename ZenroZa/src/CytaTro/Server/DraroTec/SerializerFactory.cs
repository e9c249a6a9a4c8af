/*
 * Caches one XmlSerializer per type in a shared dictionary guarded by a lock, so repeated requests
 * for the same type reuse one serializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CytaTro.Server.DraroTec
{
    public static class SerializerFactory
    {
        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();
        public static XmlSerializer Create(Type t)
        {
            XmlSerializer serializer = null;

            lock (serializers)
            {
                if (serializers.ContainsKey(t))
                    return serializers[t];
            }

            lock (serializers)
            {
                // The key is checked again because another thread may have added it between the
                // two locks.
                if (serializers.ContainsKey(t))
                {

                    serializer = serializers[t];
                }
                else
                {
                    // Each serializer is built with string[] as an extra known type.
                    Type[] dataTypeArray = new Type[1]
                    {
                        typeof (string[])
                    };

                    serializer = new XmlSerializer(t, dataTypeArray);
                    serializers[t] = serializer;
                }
            }

            return serializer;
        }
    }
}
