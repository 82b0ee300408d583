using System;

namespace Brarovo.Common.Helpers
{
    /// <summary>
    /// Modifier keys held down, as KeyboardHelper.Modifiers combines them (left and right keys alike).
    /// The bit values follow System.Windows.Input.ModifierKeys; no caller depends on them.
    /// </summary>
    [Flags]
    public enum KeyModifiers
    {
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 4
    }
}
