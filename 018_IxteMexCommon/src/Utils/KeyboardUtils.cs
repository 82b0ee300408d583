/*
 * Maps a pressed top-row or numeric-pad digit key to an item in a list of at most ten, for picking
 * an entry by its digit shortcut.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace IxteMex.Common.Utils
{
    public static class KeyboardUtils
    {
        public static T GetValueByKeyIndex<T>(IReadOnlyList<T> values, Key key)
        {
            // Lists of more than 10 never match, so all keys give default.
            if (values.Count > 10)
                return default(T);

            var keyIndex = -1;
            if(Key.D1 <= key && key <= Key.D9)
                keyIndex = key - Key.D1;
            else if (key == Key.D0)
                keyIndex = 9;
            else if (Key.NumPad1 <= key && key <= Key.NumPad9)
                keyIndex = key - Key.NumPad1;
            else if (key == Key.NumPad0)
                keyIndex = 9;

            // D1 to D9 and NumPad1 to NumPad9 give indexes 0 to 8, and D0 or NumPad0 gives 9; for
            // example Key.D3 gives index 2, and an index past the list end gives default.
            return 0 <= keyIndex && keyIndex < values.Count ? values[keyIndex] : default(T);
        }
    }
}
