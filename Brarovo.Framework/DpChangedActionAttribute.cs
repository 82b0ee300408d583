using System;

namespace Brarovo.Framework
{
    /// <summary>
    /// Marks a model method that handles the change of a dependency property (it takes the
    /// property's <see cref="DpChangedEventArgs{T}"/>); the property's change callback calls it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class DpChangedActionAttribute : Attribute
    {
    }
}
