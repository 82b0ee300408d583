using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brarovo.Framework.Data
{
    /// <summary>A list of an entity's state that is copied with the entity.</summary>
    public interface ICloneableList<T> : IList<T>
    {
        /// <summary>A new list holding the same items (or copies of them, for a deep list).</summary>
        ICloneableList<T> Clone();

        /// <summary>A read-only copy of the items as they are now.</summary>
        ReadOnlyCollection<T> AsReadOnly();
    }
}
