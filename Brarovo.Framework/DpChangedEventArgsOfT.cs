using System.Windows;

namespace Brarovo.Framework
{
    /// <summary>
    /// Typed view of a dependency property change: OldValue and NewValue are the untyped values
    /// cast to the property's type.
    /// </summary>
    public class DpChangedEventArgs<T> : DpChangedEventArgs
    {
        public T OldValue => (T)OldValueUntyped;

        public T NewValue => (T)NewValueUntyped;

        public DpChangedEventArgs(DependencyPropertyChangedEventArgs baseArgs)
            : base(baseArgs)
        {
        }
    }
}
