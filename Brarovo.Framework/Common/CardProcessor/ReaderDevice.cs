using System;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>A configured card reader or scanner and the system device it is bound to.</summary>
    public class ReaderDevice
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ReaderDeviceType Type { get; set; }

        /// <summary>The name of the system device.</summary>
        public string DeviceName { get; set; }

        /// <summary>The id of the system device.</summary>
        public string DeviceId { get; set; }

        /// <summary>True when found and set up by the program, false when the user set it.</summary>
        public bool IsAutoSettings { get; set; }
    }
}
