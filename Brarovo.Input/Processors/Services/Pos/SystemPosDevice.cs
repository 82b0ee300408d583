using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.PointOfService;

namespace Brarovo.Input.Processors.Services.Pos
{
    /// <summary>
    /// A POS reader device that POS for .NET finds installed on this machine.
    /// </summary>
    public sealed class SystemPosDevice : ISystemPosDevice
    {
        private SystemPosDevice(DeviceInfo deviceInfo)
        {
            ServiceObjectName = deviceInfo.ServiceObjectName;
            Description = deviceInfo.Description;
        }

        public string ServiceObjectName { get; }

        public string Description { get; }

        /// <summary>
        /// Keyboard readers are POS keyboards; native POS readers are magnetic stripe readers, the
        /// card readers' POS device type.
        /// </summary>
        public static IReadOnlyCollection<ISystemPosDevice> EnumerateDevices(LocalDeviceType deviceType)
        {
            string posDeviceType;
            switch (deviceType)
            {
                case LocalDeviceType.Keyboard:
                    posDeviceType = DeviceType.PosKeyboard;
                    break;
                case LocalDeviceType.NativePos:
                    posDeviceType = DeviceType.Msr;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(deviceType), deviceType, null);
            }

            return new PosExplorer().GetDevices(posDeviceType)
                .Cast<DeviceInfo>()
                .Select(deviceInfo => new SystemPosDevice(deviceInfo))
                .ToList();
        }
    }
}
