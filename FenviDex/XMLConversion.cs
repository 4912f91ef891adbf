using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace FenviDex
{
    /// <summary>
    /// XML text of objects through XmlSerializer. Null or empty XML reads as default(T).
    /// ToXML/FromXML know the object's runtime type and the types of ExposedTypes (the predefined
    /// ones and those plugins add), so a value held as object (XmlColor, XmlFont, InputTriggers,
    /// ImagePath, SoundPath, primitives, Guid) is written with its type and read back as it.
    /// ToOldXML/FromOldXML are the plain XmlSerializer(typeof(T)) form that the updaters read.
    /// </summary>
    public static class XMLConversion
    {
        /// <summary>
        /// XmlSerializer builds a serializer assembly for every instance made with extra types,
        /// so each combination is made once.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> m_serializers = new Dictionary<string, XmlSerializer>();
        private static readonly object m_serializerLock = new object();

        public static string ToXML<T>(T obj)
        {
            XmlSerializer serializer = GetSerializer(typeof(T), obj == null ? null : obj.GetType());
            using (StringWriter stringWriter = new StringWriter(new StringBuilder()))
            {
                serializer.Serialize(stringWriter, obj);
                return stringWriter.ToString();
            }
        }

        public static T FromXML<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return default(T);

            XmlSerializer serializer = GetSerializer(typeof(T));
            using (StringReader stringReader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(stringReader);
            }
        }

        public static string ToOldXML<T>(T obj)
        {
            using (StringWriter stringWriter = new StringWriter(new StringBuilder()))
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stringWriter, obj);
                return stringWriter.ToString();
            }
        }

        public static T FromOldXML<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return default(T);

            using (StringReader stringReader = new StringReader(xml))
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stringReader);
            }
        }

        /// <summary>
        /// Serializer for the declared type that also knows the exposed types and, when given, the
        /// runtime type of the object to write. Also used by XmlDictionary for its keys and values.
        /// </summary>
        public static XmlSerializer GetSerializer(Type type, Type runtimeType = null)
        {
            List<Type> extraTypes = ExposedTypes.GetPredefinedTypes();
            if (runtimeType != null && !extraTypes.Contains(runtimeType))
                extraTypes.Add(runtimeType);
            extraTypes.Remove(type);

            string key = type.AssemblyQualifiedName + "|" + string.Join("|", extraTypes.Select(t => t.AssemblyQualifiedName));
            lock (m_serializerLock)
            {
                XmlSerializer serializer;
                if (!m_serializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, CreateOverrides(), extraTypes.ToArray(), null, null);
                    m_serializers.Add(key, serializer);
                }
                return serializer;
            }
        }

        /// <summary>
        /// SoundPath.FileTypes and ImageProcessing.FileTypes both have the XML type name
        /// "FileTypes", which one serializer cannot hold (SoundPath and ImagePath are both exposed
        /// types). The sound one gets a type name of its own; its array items keep the element
        /// name FileTypes, so the XML is the same as before.
        /// </summary>
        private static XmlAttributeOverrides CreateOverrides()
        {
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(SoundPath.FileTypes), new XmlAttributes { XmlType = new XmlTypeAttribute("SoundPathFileTypes") });
            XmlAttributes allowedFileTypes = new XmlAttributes();
            allowedFileTypes.XmlArrayItems.Add(new XmlArrayItemAttribute("FileTypes"));
            overrides.Add(typeof(SoundPath), "allowedFileTypes", allowedFileTypes);
            return overrides;
        }
    }
}
