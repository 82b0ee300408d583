using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks an entity that is stored and referenced on its own, by id, rather than inside another entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RootEntityAttribute : Attribute
    {
    }
}
