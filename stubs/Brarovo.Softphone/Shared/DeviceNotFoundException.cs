// Stand-in for Brarovo.Softphone.Shared.DeviceNotFoundException: the engine found no default audio
// device of the named type (the front's PBX controller names the missing one to the user).
using System;

namespace Brarovo.Softphone.Shared
{
    public enum DeviceType
    {
        Microphone,
        Speaker
    }

    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException(DeviceType deviceType)
            : base($"No default {deviceType} device found.")
        {
            DeviceType = deviceType;
        }

        public DeviceType DeviceType { get; }
    }
}
