using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a class whose instances are named constants (an enum written as a class): it is serialized by the constant's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class EnumClassAttribute : Attribute
    {
    }
}
