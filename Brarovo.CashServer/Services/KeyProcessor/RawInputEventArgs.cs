using System;
using static Brarovo.Framework.Windows.WinApi;

namespace Brarovo.CashServer.Services.KeyProcessor
{
    /// <summary>
    /// Данные для события прихода RawInput-сообщения.
    /// </summary>
    public sealed class RawInputEventArgs : EventArgs
    {
        /// <summary>
        /// Флаги сканкода.
        /// </summary>
        private readonly RawInputScanCodeFlags flags;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="deviceHeader">Хэндл устройства приславшего сообщение.</param>
        /// <param name="makeCode">Сканкод отправленный устройством.</param>
        /// <param name="flags">Флаги сканкода.</param>
        public RawInputEventArgs(IntPtr deviceHeader, ushort makeCode, RawInputScanCodeFlags flags)
        {
            // Only the raw flags are kept; IsKeyDown and IsLeftKey are read from them on every
            // access.
            DeviceHeader = deviceHeader;
            MakeCode = makeCode;
            this.flags = flags;
        }

        /// <summary>
        /// Хэндл устройства приславшего сообщение.
        /// </summary>
        public IntPtr DeviceHeader { get; private set; }

        /// <summary>
        /// Сканкод отправленный устройством.
        /// </summary>
        public ushort MakeCode { get; private set; }

        /// <summary>
        /// Признак того, что клавиша нажата.
        /// </summary>
        public bool IsKeyDown
        {
            // RI_KEY_BREAK set means a key release, so the key counts as pressed only while that
            // bit is clear.
            get { return (flags & RawInputScanCodeFlags.RI_KEY_BREAK) == 0; }
        }

        /// <summary>
        /// Признак того, что был отправлен scancode для левостороннего Ctrl, Alt или Shift.
        /// </summary>
        public bool IsLeftKey
        {
            get { return (flags & RawInputScanCodeFlags.RI_KEY_E0) != 0; }
        }
    }
}
