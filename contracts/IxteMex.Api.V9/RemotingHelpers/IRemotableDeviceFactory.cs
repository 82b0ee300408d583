using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>A plug-in device factory as the front reaches it across the process boundary.</summary>
    public interface IRemotableDeviceFactory
    {
        string FactoryCode { get; }
        string Description { get; }
        DeviceSettings DefaultDeviceSettings { get; }
    }
}
