using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// Reads keyboard-type readers (card readers, barcode scanners) apart from the ordinary keyboard.
    /// </summary>
    public interface IKeyboardInputService
    {
        /// <summary>The reader configuration was applied.</summary>
        event EventHandler<EventArgs<IReaderDevicesConfig>> ConfigChanged;

        /// <summary>The list of connected keyboard hardware changed.</summary>
        event EventHandler<EventArgs<IReadOnlyList<IHardwareKeyboardDevice>>> HardwareDevicesChanged;

        /// <summary>A key went down or up on any keyboard device.</summary>
        event EventHandler<EventArgs<IRawInputItem>> KeyPressed;

        /// <summary>Applies the reader configuration, saving it first when <paramref name="save"/> is set.</summary>
        void Configurate(IReaderDevicesConfig config, bool save);

        /// <summary>The keyboard hardware connected now.</summary>
        IReadOnlyList<IHardwareKeyboardDevice> EnumerateHardwareKeyboardDevices();
    }
}
