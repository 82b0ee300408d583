using System;
using System.Reflection;
using System.Xml;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;

namespace Brarovo.Framework.Common.XmlSerialization
{
    /// <summary>
    /// Writes values as XML and reads them back, in the format described on
    /// <see cref="XmlValueSerializer"/>. The text form has one root element "r".
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// Leaves <paramref name="member"/> out when a <paramref name="type"/> (that class itself,
        /// not its subclasses) is written; register before the type is first serialized.
        /// </summary>
        public static void RegisterIgnoredMemberForType(Type type, MemberInfo member)
        {
            XmlValueSerializer.IgnoreMember(type, member);
        }

        public static string GetXmlText(object value)
        {
            return GetXmlText(value, SerializationFormatSettings.Default);
        }

        public static string GetXmlText(object value, SerializationFormatSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            return XmlValueSerializer.ToText(value, typeof(object), SerializationMetadata.Empty, settings);
        }

        public static string GetXmlText(object value, SerializationMetadata metadata)
        {
            if (metadata == null)
                throw new ArgumentNullException(nameof(metadata));
            return XmlValueSerializer.ToText(value, typeof(object), metadata, SerializationFormatSettings.Default);
        }

        /// <summary>Writes the value as the element <paramref name="elementName"/>.</summary>
        public static void SerializeToDocument<T>(T value, XmlWriter writer, string elementName)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            if (elementName == null)
                throw new ArgumentNullException(nameof(elementName));
            XmlValueSerializer.WriteElement(writer, elementName, value, typeof(T), SerializationMetadata.Empty,
                new SerializationContext(), true);
        }

        public static T Deserialize<T>(string xml)
        {
            return Deserialize<T>(xml, true);
        }

        /// <summary>
        /// Reads a value that holds no references to entities it does not contain.
        /// </summary>
        /// <param name="failOnUnknownElements">
        /// When true, an element that names no field of its class throws; when false it is skipped
        /// (text written by another version of the class).
        /// </param>
        public static T Deserialize<T>(string xml, bool failOnUnknownElements)
        {
            if (xml == null)
                throw new ArgumentNullException(nameof(xml));
            return (T)XmlValueSerializer.FromText(xml, typeof(T), new DeserializationContext(), failOnUnknownElements);
        }

        /// <summary>
        /// A copy of the value made by writing it and reading it back, the entities it refers to
        /// copied too (a second reference to one entity stays one copy).
        /// </summary>
        public static T DeepClone<T>(this T value)
        {
            return SerializersManager.GetSerializer<T>().DeepClone(value, true, new DeserializationContext());
        }

        /// <summary>
        /// Gives <paramref name="to"/> the data of <paramref name="from"/>, an object of the same class:
        /// each serialized field takes the other's value (the values themselves are shared, not copied);
        /// the id stays. Instances already handed out see the new data.
        /// </summary>
        public static void ShallowCopy<T>(T from, T to) where T : class
        {
            if (from == null)
                throw new ArgumentNullException(nameof(from));
            if (to == null)
                throw new ArgumentNullException(nameof(to));
            if (from.GetType() != to.GetType())
                throw new ArgumentException($"Cannot copy a {from.GetType()} to a {to.GetType()}.", nameof(to));
            XmlValueSerializer.CopyFields(from, to);
        }

        /// <summary>
        /// Reads the element the reader is on (or the document's root element) as a
        /// <paramref name="type"/>; entities are resolved through <paramref name="context"/>.
        /// </summary>
        public static object Deserialize(Type type, XmlReader reader, IDeserializationContext context,
            bool failOnUnknownElements)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            reader.MoveToContent();
            return XmlValueSerializer.ReadElement(reader, type, SerializationMetadata.Empty, context,
                failOnUnknownElements);
        }
    }
}
