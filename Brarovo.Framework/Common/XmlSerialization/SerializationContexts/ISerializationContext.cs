using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.SerializationContexts
{
    /// <summary>
    /// The state of writing one XML document: which entities have been written in full.
    /// </summary>
    public interface ISerializationContext
    {
        /// <summary>
        /// Records that the entity is written in full; false when it already was in this document
        /// (it is then written as a reference by id, which also ends reference cycles).
        /// </summary>
        bool MarkWritten(IEntity entity);
    }
}
