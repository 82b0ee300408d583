/*
 * Copies a WPF dependency property change's old value, new value and property into a plain
 * EventArgs, so handlers can use the standard event pattern.
 */
using System;
using System.Windows;

namespace Brarovo.Framework
{
  public class DpChangedEventArgs : EventArgs
  {
    public object OldValueUntyped { get; private set; }

    public object NewValueUntyped { get; private set; }

    public DependencyProperty Property { get; private set; }

    public DpChangedEventArgs(DependencyPropertyChangedEventArgs baseArgs)
    {
      OldValueUntyped = baseArgs.OldValue;
      NewValueUntyped = baseArgs.NewValue;
      Property = baseArgs.Property;
    }
  }
}
