#region Usings

using System.Linq;
using System.Windows.Input;
using Brarovo.Common.Helpers;

#endregion

namespace Brarovo.Framework.Common.Helpers
{
    /// <summary>
    /// Вспомогательный класс для работы с клавиатурой. 
    /// Старается распознать все изменения, чтобы получить актуальное состояние
    /// (однако не в том случае, когда окно WPF не имеет фокуса ввода)
    /// </summary>
    public static class KeyboardHelper
    {
        /// <summary>
        /// Нажата ли либо левая, либо правая Ctrl
        /// </summary>
        public static bool IsCtrlPressed {
            // Left and right keys count alike. Their states are OR-ed together before Down is
            // tested, so either key alone is enough.
            get { return CheckAnyKeyDown(Key.LeftCtrl, Key.RightCtrl); }
        }

        /// <summary>
        /// Нажата ли либо левая, либо правая Shift
        /// </summary>
        public static bool IsShiftPressed {
            get { return CheckAnyKeyDown(Key.LeftShift, Key.RightShift); }
        }

        /// <summary>
        /// Нажата ли либо левая, либо правая Alt
        /// </summary>
        public static bool IsAltPressed {
            get { return CheckAnyKeyDown(Key.LeftAlt, Key.RightAlt); }
        }

        public static KeyModifiers Modifiers {
            // Each flag is added only when its left or right key is down. With nothing held the
            // result is 0; Ctrl and Shift together give Ctrl | Shift.
            get { return (IsCtrlPressed ? KeyModifiers.Ctrl : 0) | (IsAltPressed ? KeyModifiers.Alt : 0) | (IsShiftPressed ? KeyModifiers.Shift : 0); }
        }

        /// <summary>
        /// Возвращает признак того, что хотя бы одна из переданных клавиш нажата
        /// </summary>
        /// <param name="keys">
        /// Список клавиш для проверки
        /// </param>
        private static bool CheckAnyKeyDown(params Key[] keys)
        {
            // Ставим побитовое ИЛИ для всех состояний переданных клавиш,
            // проверяем побитовое И результата с состоянием нажатия на клавишу
            return (keys.Aggregate(KeyStates.None, (states, key) => states | Keyboard.GetKeyStates(key)) & KeyStates.Down) == KeyStates.Down;
        }
    }
}
