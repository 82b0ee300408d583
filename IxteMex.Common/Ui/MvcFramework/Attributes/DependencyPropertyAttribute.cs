using System;

namespace IxteMex.Common.Ui.MvcFramework.Attributes
{
    /// <summary>
    /// Marks a model property that is backed by a dependency property of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DependencyPropertyAttribute : Attribute
    {
    }
}
