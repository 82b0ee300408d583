using System.Collections.Generic;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>The configured readers, saved with <see cref="Save"/>.</summary>
    public interface IReaderDevicesConfig
    {
        IList<PosReaderDevice> PosDevices { get; }

        IList<KeyboardReaderDevice> KeyboardDevices { get; }

        /// <summary>The one waiter lock, or null.</summary>
        WaiterLockDevice WaiterLockDevice { get; set; }

        /// <summary>All configured readers.</summary>
        IEnumerable<ReaderDevice> GetReaderDevices();

        void Save();
    }
}
