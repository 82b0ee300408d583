using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The marked method throws when its condition is not met, so code after the call may rely on it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }
}
