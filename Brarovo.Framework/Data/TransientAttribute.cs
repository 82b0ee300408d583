using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a member that is not serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class TransientAttribute : Attribute
    {
    }
}
