using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    public interface IDeviceFactory
    {
        string CodeName { get; }
        DeviceSettings DefaultDeviceSettings { get; }
    }
}
