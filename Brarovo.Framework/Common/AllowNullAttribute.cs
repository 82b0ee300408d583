using System;

namespace Brarovo.Framework.Common
{
    /// <summary>Marks a method that may return null, or a member that may hold it (a code-analysis annotation).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class AllowNullAttribute : Attribute
    {
    }
}
