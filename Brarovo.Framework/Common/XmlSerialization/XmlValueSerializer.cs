using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization
{
    /// <summary>
    /// The XML format of the data classes. A value is the content of one element: a simple value is
    /// its text (an XElement its markup as text); an entity carries its id in the "eid" attribute and each field in a child element
    /// named after the field; a collection holds one "i" element per item and a dictionary a "k"
    /// and a "v" element per entry; null is the attribute null="1". The "cls" attribute names the
    /// class (see <see cref="EntitiesRegistryBase"/>) when it is not the declared one. A root
    /// entity inside another value is written by id alone unless it is written by value (see
    /// <see cref="ByValue{T}"/>); the wrapper itself does not show in the XML.
    /// </summary>
    internal static class XmlValueSerializer
    {
        private const string ClassAttribute = "cls";
        private const string IdAttribute = "eid";
        private const string NullAttribute = "null";
        private const string ItemElement = "i";
        private const string KeyElement = "k";
        private const string ValueElement = "v";
        private const string DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";

        private static readonly ConcurrentDictionary<Type, DataField[]> fieldsCache =
            new ConcurrentDictionary<Type, DataField[]>();

        private static readonly ConcurrentDictionary<Type, ConcurrentBag<MemberInfo>> ignoredMembers =
            new ConcurrentDictionary<Type, ConcurrentBag<MemberInfo>>();

        private static readonly MethodInfo getRootEntityMethod =
            typeof(IDeserializationContext).GetMethod(nameof(IDeserializationContext.GetRootEntity));

        private static readonly MethodInfo createRootEntityMethod =
            typeof(IDeserializationContext).GetMethod(nameof(IDeserializationContext.CreateRootEntity));

        internal static string ToText(object value, Type declaredType, SerializationMetadata metadata,
            SerializationFormatSettings settings)
        {
            var text = new StringBuilder();
            var writerSettings = new XmlWriterSettings
            {
                OmitXmlDeclaration = settings.OmitXmlDeclaration,
                Indent = settings.Indent,
                CheckCharacters = false,
            };
            using (var writer = XmlWriter.Create(text, writerSettings))
            {
                WriteElement(writer, "r", value, declaredType, metadata, new SerializationContext(), true);
            }
            return text.ToString();
        }

        internal static object FromText(string xml, Type declaredType, IDeserializationContext context,
            bool failOnUnknownElements)
        {
            using (var text = new StringReader(xml))
            using (var reader = XmlReader.Create(text, new XmlReaderSettings { CheckCharacters = false }))
            {
                reader.MoveToContent();
                return ReadElement(reader, declaredType, SerializationMetadata.Empty, context, failOnUnknownElements);
            }
        }

        internal static void WriteElement(XmlWriter writer, string name, object value, Type declaredType,
            SerializationMetadata metadata, ISerializationContext context, bool byValue)
        {
            writer.WriteStartElement(name);
            WriteContent(writer, value, declaredType, metadata, context, byValue);
            writer.WriteEndElement();
        }

        /// <summary>Writes the attributes and content of the element already started for the value.</summary>
        internal static void WriteContent(XmlWriter writer, object value, Type declaredType,
            SerializationMetadata metadata, ISerializationContext context, bool byValue)
        {
            if (value == null)
            {
                writer.WriteAttributeString(NullAttribute, "1");
                return;
            }
            var type = value.GetType();
            if (IsByValue(type))
            {
                // The wrapper does not show on the wire: the wrapped entity is written in full.
                var wrapped = type.GetProperty(nameof(ByValue<object>.Value)).GetValue(value);
                var wrappedType = type.GetGenericArguments()[0];
                WriteContent(writer, wrapped, IsByValue(declaredType) ? wrappedType : declaredType,
                    SerializationMetadata.Empty, context, true);
                return;
            }
            var expectedType = ExpectedType(declaredType, metadata);
            if (type != expectedType && Nullable.GetUnderlyingType(expectedType) != type)
                writer.WriteAttributeString(ClassAttribute, ClassName(type));

            var serializer = SerializersManager.TryGetSerializer(type);
            if (serializer != null)
                serializer.Write(writer, value, byValue, context, metadata);
            else
                WriteBody(writer, value, metadata, context, byValue);
        }

        /// <summary>Writes the value's text or child elements, without the class attribute.</summary>
        internal static void WriteBody(XmlWriter writer, object value, SerializationMetadata metadata,
            ISerializationContext context, bool byValue)
        {
            var type = value.GetType();
            if (IsSimple(type))
            {
                writer.WriteString(FormatSimple(value));
                return;
            }
            if (value is IDictionary dictionary)
            {
                var (keyType, valueType) = DictionaryTypes(type);
                var keyMetadata = new SerializationMetadata(metadata.DefaultKeyType);
                var valueMetadata = new SerializationMetadata(metadata.DefaultValueType);
                foreach (DictionaryEntry entry in dictionary)
                {
                    WriteElement(writer, KeyElement, entry.Key, keyType, keyMetadata, context, byValue);
                    WriteElement(writer, ValueElement, entry.Value, valueType, valueMetadata, context, byValue);
                }
                return;
            }
            if (value is IEnumerable items)
            {
                var itemType = ItemType(type);
                var itemMetadata = new SerializationMetadata(metadata.DefaultType);
                foreach (var item in items)
                    WriteElement(writer, ItemElement, item, itemType, itemMetadata, context, byValue);
                return;
            }
            if (value is IEntity entity)
            {
                writer.WriteAttributeString(IdAttribute, entity.Id.ToString());
                if (IsRootEntityType(type) && (!byValue || !context.MarkWritten(entity)))
                    return;
            }
            foreach (var field in GetFields(type))
            {
                var fieldValue = field.Field.GetValue(value);
                if ((field.DontSerializeIfDefaultValue || metadata.DontSerializeIfDefaultValue) &&
                    IsDefault(fieldValue, field.Field.FieldType))
                {
                    continue;
                }
                if (field.ForceTypeAttribute && fieldValue != null)
                {
                    writer.WriteStartElement(field.Name);
                    writer.WriteAttributeString(ClassAttribute, ClassName(fieldValue.GetType()));
                    WriteContent(writer, fieldValue, fieldValue.GetType(), field.Metadata, context, metadata.ByValue);
                    writer.WriteEndElement();
                }
                else
                {
                    WriteElement(writer, field.Name, fieldValue, field.Field.FieldType, field.Metadata, context,
                        metadata.ByValue);
                }
            }
        }

        internal static object ReadElement(XmlReader reader, Type declaredType, SerializationMetadata metadata,
            IDeserializationContext context, bool failOnUnknownElements)
        {
            var value = ReadContent(reader, declaredType, metadata, context, failOnUnknownElements);
            reader.Read();
            return value;
        }

        /// <summary>
        /// Reads the value of the element the reader is on; stops on its end tag, or on the element
        /// when it is empty.
        /// </summary>
        internal static object ReadContent(XmlReader reader, Type declaredType, SerializationMetadata metadata,
            IDeserializationContext context, bool failOnUnknownElements)
        {
            if (reader.GetAttribute(NullAttribute) == "1")
            {
                SkipToEnd(reader);
                return null;
            }
            var expectedType = ExpectedType(declaredType, metadata);
            if (IsByValue(expectedType))
            {
                var wrapped = ReadContent(reader, expectedType.GetGenericArguments()[0], SerializationMetadata.Empty,
                    context, failOnUnknownElements);
                return Activator.CreateInstance(expectedType, new[] { wrapped });
            }
            var type = ResolveType(reader.GetAttribute(ClassAttribute), expectedType);
            type = Nullable.GetUnderlyingType(type) ?? type;

            var serializer = SerializersManager.TryGetSerializer(type);
            return serializer != null
                ? serializer.Read(reader, false, context, metadata)
                : ReadBody(reader, type, metadata, context, failOnUnknownElements);
        }

        /// <summary>Reads the element's text or child elements as a <paramref name="type"/>; see <see cref="ReadContent"/>.</summary>
        internal static object ReadBody(XmlReader reader, Type type, SerializationMetadata metadata,
            IDeserializationContext context, bool failOnUnknownElements)
        {
            if (IsSimple(type))
                return ParseSimple(ReadText(reader), type);
            if (typeof(IDictionary).IsAssignableFrom(type) || IsGenericInterface(type, typeof(IDictionary<,>)) ||
                IsGenericInterface(type, typeof(IReadOnlyDictionary<,>)))
            {
                return ReadDictionary(reader, type, metadata, context, failOnUnknownElements);
            }
            if (typeof(IEnumerable).IsAssignableFrom(type))
                return ReadCollection(reader, type, metadata, context, failOnUnknownElements);
            return ReadObject(reader, type, context, failOnUnknownElements);
        }

        private static object ReadObject(XmlReader reader, Type type, IDeserializationContext context,
            bool failOnUnknownElements)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new SerializationException($"The XML names no class for the abstract type {type}.");
            var idText = reader.GetAttribute(IdAttribute);
            var isEmpty = reader.IsEmptyElement;
            if (!isEmpty)
            {
                reader.Read();
                reader.MoveToContent();
            }
            var hasFields = !isEmpty && reader.NodeType != XmlNodeType.EndElement;

            object value;
            IRootEntity rootEntity = null;
            if (idText != null && IsRootEntityType(type))
            {
                var id = Guid.Parse(idText);
                var baseType = SerializersManager.GetRootEntityBaseType(type);
                var method = hasFields ? createRootEntityMethod : getRootEntityMethod;
                value = InvokeContext(method.MakeGenericMethod(baseType), context, id, type);
                if (!hasFields)
                    return value;
                rootEntity = (IRootEntity)value;
            }
            else
            {
                value = CreateInstance(type);
                if (idText != null && value is Entity entity)
                    entity.Id = Guid.Parse(idText);
            }

            if (hasFields)
            {
                var fields = GetFields(type).ToDictionary(f => f.Name);
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Read();
                    }
                    else if (fields.TryGetValue(reader.LocalName, out var field))
                    {
                        field.Field.SetValue(value, ReadElement(reader, field.Field.FieldType, field.Metadata, context,
                            failOnUnknownElements));
                    }
                    else if (failOnUnknownElements)
                    {
                        throw new SerializationException($"Class {type} has no field '{reader.LocalName}'.");
                    }
                    else
                    {
                        reader.Skip();
                    }
                    reader.MoveToContent();
                }
            }
            if (rootEntity != null)
                context.OnDeserialized(rootEntity);
            return value;
        }

        private static object ReadCollection(XmlReader reader, Type type, SerializationMetadata metadata,
            IDeserializationContext context, bool failOnUnknownElements)
        {
            var itemType = ItemType(type);
            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            var itemMetadata = new SerializationMetadata(metadata.DefaultType);
            foreach (var _ in ChildElements(reader))
                items.Add(ReadElement(reader, itemType, itemMetadata, context, failOnUnknownElements));

            if (type.IsArray)
            {
                var array = Array.CreateInstance(itemType, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (type == items.GetType())
                return items;
            if (type.IsInterface)
            {
                if (IsGenericInterface(type, typeof(ISet<>)))
                    type = typeof(HashSet<>).MakeGenericType(itemType);
                else
                    return items;
            }
            var collection = CreateInstance(type);
            var add = type.GetMethod("Add", new[] { itemType });
            if (add == null)
                throw new SerializationException($"Collection {type} has no Add method.");
            foreach (var item in items)
                add.Invoke(collection, new[] { item });
            return collection;
        }

        private static object ReadDictionary(XmlReader reader, Type type, SerializationMetadata metadata,
            IDeserializationContext context, bool failOnUnknownElements)
        {
            var (keyType, valueType) = DictionaryTypes(type);
            if (type.IsInterface)
                type = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);
            var dictionary = (IDictionary)CreateInstance(type);
            var keyMetadata = new SerializationMetadata(metadata.DefaultKeyType);
            var valueMetadata = new SerializationMetadata(metadata.DefaultValueType);
            object key = null;
            foreach (var name in ChildElements(reader))
            {
                if (name == KeyElement)
                {
                    key = ReadElement(reader, keyType, keyMetadata, context, failOnUnknownElements);
                }
                else if (name == ValueElement)
                {
                    dictionary[key] = ReadElement(reader, valueType, valueMetadata, context, failOnUnknownElements);
                }
                else
                {
                    throw new SerializationException($"Unexpected element '{name}' in a dictionary.");
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Moves to each child element of the element the reader is on and gives its name; the
        /// caller reads the child. Stops on the end tag.
        /// </summary>
        private static IEnumerable<string> ChildElements(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                yield break;
            reader.Read();
            while (reader.MoveToContent() != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    yield return reader.LocalName;
                else
                    reader.Read();
            }
        }

        private static string ReadText(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return string.Empty;
            var text = new StringBuilder();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    throw new SerializationException($"Element '{reader.LocalName}' inside a simple value.");
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA ||
                    reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    text.Append(reader.Value);
                }
                reader.Read();
            }
            return text.ToString();
        }

        private static void SkipToEnd(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return;
            var depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
            }
        }

        private static object InvokeContext(MethodInfo method, IDeserializationContext context, Guid id, Type type)
        {
            try
            {
                return method.Invoke(context, new object[] { id, type });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Root entities are kept once per id by the deserialization context. Among the head office
        /// entities only the classes marked <see cref="RootEntityAttribute"/> are.
        /// </summary>
        private static bool IsRootEntityType(Type type)
        {
            return typeof(IRootEntity).IsAssignableFrom(type) && typeof(Entity).IsAssignableFrom(type) &&
                (!typeof(PersistedEntity).IsAssignableFrom(type) || type.IsDefined(typeof(RootEntityAttribute), true));
        }

        private static bool IsByValue(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ByValue<>);
        }

        private static Type ExpectedType(Type declaredType, SerializationMetadata metadata)
        {
            var defaultType = metadata?.DefaultType;
            return defaultType != null && declaredType.IsAssignableFrom(defaultType) ? defaultType : declaredType;
        }

        private static Type ResolveType(string className, Type expectedType)
        {
            if (className == null)
                return expectedType;
            var type = EntitiesRegistryBase.TryGetType(className) ?? Type.GetType(className);
            if (type == null)
                throw new SerializationException($"Class '{className}' is not registered.");
            if (!type.IsGenericTypeDefinition)
                return type;
            var arguments = expectedType.IsArray
                ? new[] { expectedType.GetElementType() }
                : expectedType.IsGenericType ? expectedType.GetGenericArguments() : Type.EmptyTypes;
            if (arguments.Length != type.GetGenericArguments().Length)
                throw new SerializationException($"Class '{className}' can not hold a {expectedType}.");
            return type.MakeGenericType(arguments);
        }

        private static string ClassName(Type type)
        {
            return EntitiesRegistryBase.TryGetClassName(type)
                ?? type.GetCustomAttribute<DataClassAttribute>(false)?.RpcId
                ?? type.AssemblyQualifiedName;
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                type == typeof(Guid) || type == typeof(DateTime) || type == typeof(TimeSpan) ||
                type == typeof(byte[]) || type == typeof(XElement) || type.IsDefined(typeof(EnumClassAttribute), false);
        }

        private static string FormatSimple(object value)
        {
            switch (value)
            {
                case string text:
                    return text;
                case bool flag:
                    return flag ? "true" : "false";
                case DateTime date:
                    return date.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                case TimeSpan time:
                    return time.ToString("c", CultureInfo.InvariantCulture);
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                case XElement element:
                    return element.ToString(SaveOptions.DisableFormatting);
                case double number:
                    return number.ToString("R", CultureInfo.InvariantCulture);
                case float number:
                    return number.ToString("R", CultureInfo.InvariantCulture);
                case IFormattable formattable when !(value is Enum):
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                // An enum class travels as its constant (what its Parse reads), not as its display name.
                case object constant when constant.GetType().IsDefined(typeof(EnumClassAttribute), false):
                    return (string)constant.GetType().GetProperty("_Value")?.GetValue(constant) ?? constant.ToString();
                default:
                    return value.ToString();
            }
        }

        private static object ParseSimple(string text, Type type)
        {
            if (type == typeof(string))
                return text;
            if (type == typeof(bool))
                return XmlConvert.ToBoolean(text);
            if (type == typeof(Guid))
                return Guid.Parse(text);
            if (type == typeof(DateTime))
                return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture).LocalDateTime;
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(byte[]))
                return Convert.FromBase64String(text);
            if (type == typeof(XElement))
                return XElement.Parse(text);
            if (type == typeof(char))
                return text[0];
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type.IsDefined(typeof(EnumClassAttribute), false))
            {
                var parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null,
                    new[] { typeof(string) }, null);
                if (parse == null)
                    throw new SerializationException($"Enum class {type} has no Parse(string) method.");
                return parse.Invoke(null, new object[] { text });
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static bool IsDefault(object value, Type type)
        {
            if (value == null)
                return true;
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null &&
                value.Equals(Activator.CreateInstance(type));
        }

        private static object CreateInstance(Type type)
        {
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            return constructor != null ? constructor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
        }

        private static bool IsGenericInterface(Type type, Type definition)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == definition ||
                type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }

        private static Type ItemType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i =>
                    i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0] ?? typeof(object);
        }

        private static (Type keyType, Type valueType) DictionaryTypes(Type type)
        {
            var dictionaryInterface = new[] { type }.Concat(type.GetInterfaces()).FirstOrDefault(i => i.IsGenericType &&
                (i.GetGenericTypeDefinition() == typeof(IDictionary<,>) ||
                 i.GetGenericTypeDefinition() == typeof(IReadOnlyDictionary<,>)));
            var arguments = dictionaryInterface?.GetGenericArguments() ?? new[] { typeof(object), typeof(object) };
            return (arguments[0], arguments[1]);
        }

        internal static void IgnoreMember(Type type, MemberInfo member)
        {
            ignoredMembers.GetOrAdd(type, _ => new ConcurrentBag<MemberInfo>()).Add(member);
            fieldsCache.TryRemove(type, out _);
        }

        /// <summary>Sets every serialized field of <paramref name="to"/> to the value it has in <paramref name="from"/>.</summary>
        internal static void CopyFields(object from, object to)
        {
            foreach (var field in GetFields(from.GetType()))
                field.Field.SetValue(to, field.Field.GetValue(from));
        }

        /// <summary>
        /// The serialized fields of a class, base class fields first: every instance field but the
        /// entity id (the "eid" attribute), delegates and the fields marked transient. An
        /// auto-property's field is named after the property and takes its attributes.
        /// </summary>
        private static DataField[] GetFields(Type type)
        {
            return fieldsCache.GetOrAdd(type, t =>
            {
                var hierarchy = new List<Type>();
                for (var current = t; current != null && current != typeof(object); current = current.BaseType)
                    hierarchy.Insert(0, current);
                var fields = new List<DataField>();
                var names = new HashSet<string>();
                foreach (var declaring in hierarchy)
                {
                    var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly;
                    foreach (var field in declaring.GetFields(flags))
                    {
                        if (declaring == typeof(Entity) || typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                            field.IsNotSerialized)
                        {
                            continue;
                        }
                        MemberInfo member = field;
                        var name = field.Name;
                        if (field.IsDefined(typeof(CompilerGeneratedAttribute), false) && name.StartsWith("<"))
                        {
                            name = name.Substring(1, name.IndexOf('>') - 1);
                            member = (MemberInfo)declaring.GetProperty(name, flags) ?? field;
                        }
                        if (member.IsDefined(typeof(TransientAttribute), false) || IsIgnored(t, field) || !names.Add(name))
                            continue;
                        fields.Add(new DataField(field, name, member));
                    }
                }
                return fields.ToArray();
            });
        }

        private static bool IsIgnored(Type type, FieldInfo field)
        {
            return ignoredMembers.TryGetValue(type, out var members) &&
                members.Any(m => m != null && m.DeclaringType == field.DeclaringType && m.Name == field.Name);
        }

        private sealed class DataField
        {
            internal DataField(FieldInfo field, string name, MemberInfo member)
            {
                Field = field;
                Name = name;
                DontSerializeIfDefaultValue = member.IsDefined(typeof(DontSerializeIfDefaultValueAttribute), false);
                ForceTypeAttribute = member.IsDefined(typeof(ForceTypeAttributeInXmlAttribute), false);
                var entryTypes = member.GetCustomAttribute<DefaultDictionaryEntryTypesAttribute>(false);
                Metadata = new SerializationMetadata(
                    member.GetCustomAttribute<DefaultTypeAttribute>(false)?.Type
                        ?? member.GetCustomAttribute<DefaultCollectionItemTypeAttribute>(false)?.Type,
                    entryTypes?.DefaultKeyType,
                    entryTypes?.DefaultValueType,
                    false,
                    false);
            }

            internal FieldInfo Field { get; }

            internal string Name { get; }

            internal bool DontSerializeIfDefaultValue { get; }

            /// <summary>The element names the value's class even when it is the declared one.</summary>
            internal bool ForceTypeAttribute { get; }

            internal SerializationMetadata Metadata { get; }
        }
    }
}
