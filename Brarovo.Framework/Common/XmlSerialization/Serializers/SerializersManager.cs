using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.Serializers
{
    /// <summary>
    /// The serializers written for single types, and the base types under which a deserialization
    /// context keeps root entities. Every other type is written field by field by <see cref="Serializer"/>.
    /// </summary>
    public static class SerializersManager
    {
        private static readonly ConcurrentDictionary<Type, IUntypedSerializer> serializers =
            new ConcurrentDictionary<Type, IUntypedSerializer>();

        private static readonly object rootTypesSync = new object();
        private static readonly List<Type> rootEntityTypes = new List<Type>();

        /// <summary>Makes <paramref name="serializer"/> write and read every <typeparamref name="T"/>.</summary>
        public static void AddSerializer<T>(ISerializer<T> serializer)
        {
            if (serializer == null)
                throw new ArgumentNullException(nameof(serializer));
            serializers[typeof(T)] = new SerializerAdapter<T>(serializer);
        }

        /// <summary>Returns the serializer added for <typeparamref name="T"/>, or the field by field one.</summary>
        public static ISerializer<T> GetSerializer<T>()
        {
            return serializers.TryGetValue(typeof(T), out var serializer)
                ? ((SerializerAdapter<T>)serializer).Serializer
                : new DefaultSerializer<T>();
        }

        /// <summary>
        /// Root entities deriving from <typeparamref name="TRootEntityBaseType"/> are looked up in a
        /// deserialization context under that base type.
        /// </summary>
        public static void RegisterRootEntityType<TRootEntityBaseType>()
            where TRootEntityBaseType : Entity, IRootEntity
        {
            lock (rootTypesSync)
            {
                if (!rootEntityTypes.Contains(typeof(TRootEntityBaseType)))
                    rootEntityTypes.Add(typeof(TRootEntityBaseType));
            }
        }

        internal static IUntypedSerializer TryGetSerializer(Type type)
        {
            return serializers.TryGetValue(type, out var serializer) ? serializer : null;
        }

        /// <summary>
        /// The registered base type of a root entity type; without one, its uppermost base class
        /// that is still a root entity.
        /// </summary>
        internal static Type GetRootEntityBaseType(Type type)
        {
            lock (rootTypesSync)
            {
                var registered = rootEntityTypes.FirstOrDefault(t => t.IsAssignableFrom(type));
                if (registered != null)
                    return registered;
            }
            var result = type;
            while (result.BaseType != null && typeof(IRootEntity).IsAssignableFrom(result.BaseType))
                result = result.BaseType;
            return result;
        }

        internal interface IUntypedSerializer
        {
            void Write(XmlWriter writer, object value, bool byValue, ISerializationContext context,
                SerializationMetadata metadata);

            object Read(XmlReader reader, bool byValue, IDeserializationContext context, SerializationMetadata metadata);
        }

        private sealed class SerializerAdapter<T> : IUntypedSerializer
        {
            internal SerializerAdapter(ISerializer<T> serializer)
            {
                Serializer = serializer;
            }

            internal ISerializer<T> Serializer { get; }

            public void Write(XmlWriter writer, object value, bool byValue, ISerializationContext context,
                SerializationMetadata metadata)
            {
                Serializer.WriteElementContent(writer, (T)value, byValue, context, metadata);
            }

            public object Read(XmlReader reader, bool byValue, IDeserializationContext context,
                SerializationMetadata metadata)
            {
                return Serializer.ReadElementContent(reader, byValue, context, metadata);
            }
        }

        /// <summary>Writes and reads a value field by field, through <see cref="Serializer"/>.</summary>
        private sealed class DefaultSerializer<T> : ISerializer<T>
        {
            public void WriteElementContent(XmlWriter writer, T value, bool byValue, ISerializationContext context,
                SerializationMetadata metadata)
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                XmlValueSerializer.WriteBody(writer, value, metadata, context, byValue);
            }

            public T ReadElementContent(XmlReader reader, bool byValue, IDeserializationContext context,
                SerializationMetadata metadata)
            {
                return (T)XmlValueSerializer.ReadBody(reader, typeof(T), metadata, context, false);
            }

            public T DeepClone(T value, bool byValue, IDeserializationContext context)
            {
                var xml = XmlValueSerializer.ToText(value, typeof(T),
                    new SerializationMetadata(null, null, null, byValue, false), SerializationFormatSettings.Default);
                return (T)XmlValueSerializer.FromText(xml, typeof(T), context, false);
            }

            /// <summary>The XML of the value, each line indented by <paramref name="depth"/> levels.</summary>
            public string ToDebugString(T value, int depth)
            {
                var xml = XmlValueSerializer.ToText(value, typeof(T), SerializationMetadata.Empty,
                    SerializationFormatSettings.WithoutXmlDeclarationAndIndentation);
                return new string(' ', 2 * Math.Max(depth, 0)) + xml;
            }
        }
    }
}
