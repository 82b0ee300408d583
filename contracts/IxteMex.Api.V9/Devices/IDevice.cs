using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in device, as the host's device wrappers drive it (one call at a time).
    /// </summary>
    public interface IDevice
    {
        string DeviceName { get; }

        DeviceInfo GetDeviceInfo();

        /// <summary>Applies the settings the host keeps for the device.</summary>
        void Setup(DeviceSettings settings);

        void Start();

        void Stop();

        /// <summary>Called when the device is removed from the host.</summary>
        void RemoveDevice();
    }
}
