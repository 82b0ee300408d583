using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A device a plug-in drives: it is set up, started, stopped and removed, and tells its state.
    /// </summary>
    public interface IDevice
    {
        string DeviceName { get; }

        DeviceInfo GetDeviceInfo();

        void Setup(DeviceSettings settings);

        void Start();

        void Stop();

        void RemoveDevice();
    }
}
