/*
 * Serializes a TablesList by converting it to an ITable[] and handing that to the framework's
 * array serializer, with metadata naming Data.Table as the element type. Reading does the reverse
 * and wraps the returned array in a new TablesList.
 */
using System;
using System.Linq;
using System.Xml;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Data
{
    internal sealed class TablesListSerializer : BaseReferenceTypeSerializer<TablesList>
    {
        /// <summary>
        /// Fetched once, when this serializer instance is created.
        /// </summary>
        private readonly ISerializer<ITable[]> tablesArraySerializer = SerializersManager.GetSerializer<ITable[]>();

        public override TablesList DeepClone(TablesList value, bool byValue, IDeserializationContext context)
        {
            // No copy is made; the clone is the same instance.
            return value;
        }

        public override void WriteElementContent(XmlWriter writer, TablesList value, bool byValue,
            ISerializationContext context, SerializationMetadata metadata)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // The list must be non-null, and its tables are written in the order ToArray returns
            // them.
            tablesArraySerializer.WriteElementContent(writer, value.ToArray(), false, context,
                new SerializationMetadata(typeof(Data.Table)));
        }

        public override TablesList ReadElementContent(XmlReader reader, bool byValue, IDeserializationContext context,
            SerializationMetadata metadata)
        {
            // Passes the same element metadata as the writer does.
            return new TablesList(tablesArraySerializer.ReadElementContent(reader, false, context,
                new SerializationMetadata(typeof(Data.Table))));
        }

        public override string ToDebugString(TablesList value, int depth)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // Debug text is whatever the array serializer produces for the same tables at the
            // given depth.
            return tablesArraySerializer.ToDebugString(value.ToArray(), depth);
        }
    }
}
