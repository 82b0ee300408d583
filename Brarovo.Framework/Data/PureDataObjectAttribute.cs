using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a data class that holds values only and no entity references.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class PureDataObjectAttribute : Attribute
    {
    }
}
