using System.Collections.Generic;

namespace Brarovo.Framework.Data
{
    /// <summary>A dictionary of an entity's state that is copied with the entity.</summary>
    public interface ICloneableDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>A new dictionary holding the same entries.</summary>
        ICloneableDictionary<TKey, TValue> Clone();

        /// <summary>A read-only copy of the entries as they are now.</summary>
        IDictionary<TKey, TValue> AsReadOnly();
    }
}
