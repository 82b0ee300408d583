using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The marked method gives null only when what it is given (or what it calls) gives null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.ReturnValue)]
    public sealed class PolyNullAttribute : Attribute
    {
    }
}
