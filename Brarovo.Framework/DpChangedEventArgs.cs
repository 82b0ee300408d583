using System.Windows;

namespace Brarovo.Framework
{
    /// <summary>
    /// Typed view of a dependency property change: the old and new values cast to the property's type.
    /// </summary>
    /// <typeparam name="TProp">Type of the property.</typeparam>
    public sealed class DpChangedEventArgs<TProp>
    {
        public DpChangedEventArgs(DependencyPropertyChangedEventArgs args)
        {
            Property = args.Property;
            OldValue = (TProp)args.OldValue;
            NewValue = (TProp)args.NewValue;
        }

        public DependencyProperty Property { get; }

        public TProp OldValue { get; }

        public TProp NewValue { get; }
    }
}
