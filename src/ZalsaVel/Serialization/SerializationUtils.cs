/*
 * Reads and writes objects as XML with XmlSerializer, from a file, from an in-memory string, or to
 * a file. Each method builds a new serializer for typeof(T), and its using block closes the reader
 * or writer even when serialization throws.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace ZalsaVel.Serialization
{
    /// <summary>
    /// XmlSerializer helpers for reading and writing objects as XML text or files.
    /// </summary>
    public static class SerializationUtils
    {
        public static T DeserializeXMLFile<T>(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName))
            {
                // The XML root element must be the one XmlSerializer expects for T, or Deserialize
                // throws InvalidOperationException.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static T DeserializeXML<T>(string xmlText)
        {
            using (StringReader reader = new StringReader(xmlText))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static void SerializeXMLToFile<T>(string fileName, T obj)
        {
            // Passing false as the append argument overwrites an existing file instead of adding
            // to it, and Encoding.UTF8 writes a byte order mark at the start.
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }
    }
}
