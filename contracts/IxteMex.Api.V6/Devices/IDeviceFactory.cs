using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in device factory, registered under its code name (the cash register and scale factories).
    /// </summary>
    public interface IDeviceFactory
    {
        string CodeName { get; }

        DeviceSettings DefaultDeviceSettings { get; }
    }
}
