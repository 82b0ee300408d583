using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The marked method has no visible side effects (on a parameter: the method does not change it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class PureAttribute : Attribute
    {
    }
}
