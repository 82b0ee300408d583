using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// The one card source of the keyboard-type readers: the swipes they type come out as its card
    /// roll events. <see cref="SearchMode"/> tells which readers it listens to besides the
    /// configured, enabled ones (the reader setup screens widen it while open and put it back).
    /// </summary>
    public sealed class KeyboardDriver : Processor
    {
        private KeyboardDriver()
        {
        }

        public static KeyboardDriver Instance { get; } = new KeyboardDriver();

        /// <summary>Which readers beyond the configured, enabled ones the driver takes swipes from.</summary>
        public ReaderDeviceSearchMode SearchMode { get; set; }
    }
}
