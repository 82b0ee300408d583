/*
 * Turns raw keyboard input into characters. Raw events update two shift flags, and
 * TranslateMessage maps a key-down make code plus the current shift state to a character through a
 * fixed table. The caller appends non-zero results to a text buffer. Clear resets both the text
 * and the shift flags, so the next message starts unshifted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.KeyProcessor;
using Brarovo.Framework.Windows;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.KeyProcessors
{
    internal sealed class KeyboardBuffer
    {
        private readonly StringBuilder charBuffer = new StringBuilder();

        // таблица с символами по скан-кодам (false - lowercase, true - uppercase)
        private readonly Dictionary<Pair<ushort, bool>, char> mapScanCodes =
            new Dictionary<Pair<ushort, bool>, char>
            {
                // lowercase
                {P(2), '1'}, {P(3), '2'}, {P(4), '3'}, {P(5), '4'}, {P(6), '5'},
                {P(7), '6'}, {P(8), '7'}, {P(9), '8'}, {P(10), '9'}, {P(11), '0'},
                {P(0x12), 'e'}, {P(0x16), 'u'}, {P(0x17), 'i'},
                {P(0x1E), 'a'}, {P(0x20), 'd'}, {P(0x21), 'f'}, {P(0x22), 'g'}, {P(0x23), 'h'},
                {P(0x24), 'j'}, {P(0x25), 'k'}, {P(0x26), 'l'},
                {P(0x2E), 'c'}, {P(0x2F), 'v'}, {P(0x30), 'b'}, {P(0x31), 'n'},
                {P(0x32), 'm'},
                // uppercase
                {P(0x03, true), '@'}, {P(0x12, true), 'E'}, {P(0x16, true), 'U'}, {P(0x17, true), 'I'},
                {P(0x1E, true), 'A'}, {P(0x20, true), 'D'}, {P(0x21, true), 'F'}, {P(0x22, true), 'G'}, {P(0x23, true), 'H'},
                {P(0x24, true), 'J'}, {P(0x25, true), 'K'}, {P(0x26, true), 'L'},
                {P(0x2E, true), 'C'}, {P(0x2F, true), 'V'}, {P(0x30, true), 'B'}, {P(0x31, true), 'N'},
                {P(0x32, true), 'M'},
                // uppercase
                {P(0x35, true), '?'}
            };

        private bool lShift;

        private bool rShift;

        private static Pair<ushort, bool> P(ushort makeCode)
        {
            return Tuples.Pair(makeCode, false);
        }

        private static Pair<ushort, bool> P(ushort makeCode, bool shifted)
        {
            return Tuples.Pair(makeCode, shifted);
        }

        public void Append(RawInputEventArgs e)
        {
            // Only events with make code 0x2A or 0x36 and IsLeftKey false change state. The
            // matching flag follows IsKeyDown, so it stays set until that key's key-up arrives.
            if (e.MakeCode == 0x2A && !e.IsLeftKey)
                lShift = e.IsKeyDown;
            else if (e.MakeCode == 0x36 && !e.IsLeftKey)
                rShift = e.IsKeyDown;
        }

        public void Append(char c)
        {
            charBuffer.Append(c);
        }

        public void Clear()
        {
            charBuffer.Clear();
            lShift = false;
            rShift = false;
        }

        /// <summary>
        /// Перевести сообщение о нажатии клавиши в символ по таблице mapScanCodes с учётом нажатого Shift.
        /// </summary>
        public char TranslateMessage(RawInputEventArgs e)
        {
            // Key-up events never produce a character. For key-down, either flag counts as
            // shifted, e.g. make code 0x1E gives 'a' normally and 'A' when either flag is set.
            if (!e.IsKeyDown)
                return '\0';
            return mapScanCodes.GetOrDefault(Tuples.Pair(e.MakeCode, lShift || rShift), '\0');
        }

        public string CharBuffer
        {
            get { return charBuffer.ToString(); }
        }

        public int CharBufferLength
        {
            get { return charBuffer.Length; }
        }
    }
}
