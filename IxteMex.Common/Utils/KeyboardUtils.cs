namespace IxteMex.Common.Utils
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Утитлиты для работы с клавиатурным вводом.
    /// </summary>
    public static class KeyboardUtils
    {
        /// <summary>
        /// Получает значение из последовательности по индексу на клавиатуре.
        /// </summary>
        public static T GetValueByKeyIndex<T>(this IReadOnlyList<T> values, Key key)
        {
            // An empty list never maps to a key; every key then yields default.
            if (values.Count == 0)
                return default;

            // Keys 1 to 9 map to indexes 0 to 8, and 0 maps to index 9. For example, D3 or NumPad3
            // gives 2, and D0 gives 9. Any other key gives -1.
            var keyIndex = Key.D0 <= key && key <= Key.D9
                ? key == Key.D0 ? 9 : key - Key.D1
                : Key.NumPad0 <= key && key <= Key.NumPad9
                    ? key == Key.NumPad0 ? 9 : key - Key.NumPad1
                    : -1;
            // An index past the end of the list gives default, as -1 does. For example, D5 with a
            // three-entry list gives default.
            return 0 <= keyIndex && keyIndex < values.Count ? values[keyIndex] : default;
        }
    }
}
