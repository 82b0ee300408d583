using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a property that exposes a data field of its class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataPropertyAttribute : Attribute
    {
    }
}
