using System.Windows.Input;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>One key message of a keyboard's raw input, with what the key typed.</summary>
    internal sealed class RawInputItem : IRawInputItem
    {
        public RawInputItem(bool isKeyDown, ReaderDevice readerDevice, Key key, char? character, bool capsLock)
        {
            IsKeyDown = isKeyDown;
            ReaderDevice = readerDevice;
            Key = key;
            Character = character;
            CapsLock = capsLock;
        }

        public bool IsKeyDown { get; }

        public ReaderDevice ReaderDevice { get; }

        public Key Key { get; }

        /// <summary>
        /// The character the key typed with the device's own Shift state and the US layout (the
        /// one readers type in), Caps Lock left out; null for a key that types none.
        /// </summary>
        public char? Character { get; }

        /// <summary>Whether Caps Lock was on, which a text box would have applied to the letter.</summary>
        public bool CapsLock { get; }

        /// <summary>The key in <see cref="KeyboardInputSerializer"/>'s form.</summary>
        public string Serialized => Character.HasValue ? KeyboardInputSerializer.Serialize(Character.Value) : KeyboardInputSerializer.Serialize(Key);
    }
}
