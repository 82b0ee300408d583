using System.Collections.Generic;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// A list of entities as the head office sends it.
    /// </summary>
    [DataClass("EntityList")]
    public sealed class EntityList<T> : List<T>
    {
    }
}
