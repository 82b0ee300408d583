using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.SerializationContexts
{
    /// <summary>
    /// The state of writing one XML document.
    /// </summary>
    internal sealed class SerializationContext : ISerializationContext
    {
        private readonly HashSet<Guid> writtenIds = new HashSet<Guid>();

        public bool MarkWritten(IEntity entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            return writtenIds.Add(entity.Id);
        }
    }
}
