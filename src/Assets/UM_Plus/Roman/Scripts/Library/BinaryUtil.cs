using System.IO;
using System.Xml.Serialization;

namespace PelbeLor.Library
{
    /// <summary>
    /// Turns a serializable class into bytes and back (its public fields, through XmlSerializer).
    /// </summary>
    public static class BinaryUtil<T>
    {
        private static readonly XmlSerializer m_serializer = new XmlSerializer(typeof(T));

        public static byte[] Serialize(T data)
        {
            using (var stream = new MemoryStream())
            {
                m_serializer.Serialize(stream, data);
                return stream.ToArray();
            }
        }

        public static T Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return (T)m_serializer.Deserialize(stream);
            }
        }
    }
}
