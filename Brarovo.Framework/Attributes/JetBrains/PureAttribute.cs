using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The marked method has no visible side effects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PureAttribute : Attribute
    {
    }
}
