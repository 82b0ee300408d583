using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The delegate or enumerable passed in the marked parameter is used only while the method runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }
}
