/*
 * Two-layer XML wrapper that saves any object together with the assembly-qualified name of its
 * runtime type, so it can be rebuilt later without the caller knowing that type. Serialize writes
 * the object's XML, then wraps that text and the type name in an outer SimpleCacheItem document.
 * Deserialize reverses both steps, resolving the type by name and building a deserialization
 * context over the service factory's entities manager.
 */
using System;
using System.IO;
using System.Xml;

using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    public sealed class SimpleCacheItem
    {
        public string Type { get; set; } = null!;
        public string Xml { get; set; } = null!;

        public SimpleCacheItem()
        {
        }

        public SimpleCacheItem(string type, string xml)
        {
            Type = type;
            Xml = xml;
        }

        /// <summary>
        /// Returns null for a null or empty input, or when the wrapper's inner XML is empty.
        /// Otherwise the stored type must be loadable: GetType with throwOnError true throws if it
        /// is not. The result must also be castable to T, or the cast throws InvalidCastException.
        /// </summary>
        public static T? Deserialize<T>(string value) where T : class
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            var wrapper = Serializer.Deserialize<SimpleCacheItem>(value, true);

            if (string.IsNullOrEmpty(wrapper.Xml))
                return null;
            
            using (var xmlCacheItem = new StringReader(wrapper.Xml)) 
            {
                return (T)Serializer.Deserialize(System.Type.GetType(wrapper.Type, true), new XmlTextReader(xmlCacheItem),
                    new DeserializationContext(ServiceFactory.Instance.EntitiesManager, false, false), true);
            }
        }

        public static string Serialize<T>(T data)
        {
            // The data must not be null, because GetType on it would throw. The runtime type is
            // recorded, not T, so a derived type comes back as itself.
            return Serializer.GetXmlText(new SimpleCacheItem(
                data!.GetType().AssemblyQualifiedName!,
                Serializer.GetXmlText(data)));
        }
    }
}
