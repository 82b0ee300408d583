/*
 * Converts objects to and from XML strings through the shared Serializer. Every read overload ends
 * in one method that wraps the string in an XmlReader with character checking off and passes a
 * deserialization context. Every write overload ends in one private method that writes into a
 * StringBuilder with no XML declaration, indenting only for ToFancyXml.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Services
{
    internal sealed class SerializationService : ISerializationService
    {
        public T FromXml<T>(string serializedEntity) where T : class
        {
            // Each call gets a new context, so nothing cached carries over between calls.
            return FromXml<T>(serializedEntity, new DeserializationContext());
        }

        public T FromXml<T>(string serializedEntity, IDeserializationContext entitiesCache) where T : class
        {
            // A null result casts to null, while a result of another type makes the cast throw
            // InvalidCastException.
            return (T)FromXml(serializedEntity, typeof(T), entitiesCache);
        }

        public object FromXml(string serializedEntity, Type type, IDeserializationContext entitiesCache)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (entitiesCache == null)
            {
                throw new ArgumentNullException("entitiesCache");
            }
            using (var reader = new StringReader(serializedEntity))
            {
                // With CheckCharacters off, characters outside the XML range are read without
                // raising an exception.
                using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings {CheckCharacters = false}))
                {
                    return Serializer.Deserialize(type, xmlReader, entitiesCache, true);
                }
            }
        }

        public string ToXml(object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // The root element takes the runtime type's short name, so a List<int> is written
            // under "List`1".
            return ToXml(instance, instance.GetType().Name);
        }

        public string ToXml(object instance, string name)
        {
            return ToXml(instance, name, false);
        }

        public string ToFancyXml(object instance, string name)
        {
            return ToXml(instance, name, true);
        }

        private static string ToXml(object instance, string name, bool indent)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            var stringBuilder = new StringBuilder();
            var settings = new XmlWriterSettings {Indent = indent, CheckCharacters = false, OmitXmlDeclaration = true};
            // The writer has to be disposed, which flushes it, before the builder is read, or the
            // returned string may be incomplete.
            using (var xmlWriter = XmlWriter.Create(stringBuilder, settings))
            {
                Serializer.SerializeToDocument<object>(instance, xmlWriter, name);
            }

            return stringBuilder.ToString();
        }
    }
}
