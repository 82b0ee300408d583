using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a data member that never holds null; its setter rejects null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotNullFieldAttribute : Attribute
    {
    }
}
