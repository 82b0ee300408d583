using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a data type (an enum of the wire data) whose values serve as keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public sealed class DataKeyAttribute : Attribute
    {
    }
}
