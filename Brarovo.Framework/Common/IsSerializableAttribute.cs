using System;

namespace Brarovo.Framework.Common
{
    /// <summary>Marks a member whose value travels with its [Serializable] object, so its type must be serializable too (a code-analysis annotation).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class IsSerializableAttribute : Attribute
    {
    }
}
