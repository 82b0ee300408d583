using System;
using System.Windows.Interop;

namespace Brarovo.CashServer.Services.KeyProcessor
{
    /// <summary>
    /// Данные для события о получении ОС сообщения, с перехвата в обработчике.
    /// </summary>
    public sealed class KeyboardMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Handled is set at creation but stays writable, so a subscriber can mark the message as
        /// intercepted. Msg cannot change after construction.
        /// </summary>
        public KeyboardMessageEventArgs(MSG msg, bool handled)
        {
            Msg = msg;
            Handled = handled;
        }

        /// <summary>
        /// Сообщение полученное ОС.
        /// </summary>
        public MSG Msg { get; private set; }

        /// <summary>
        /// Флаг перехвата сообщения.
        /// </summary>
        public bool Handled { get; set; }
    }
}
