using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableDeviceFactory
    {
        string FactoryCode { get; }

        string Description { get; }

        DeviceSettings DefaultDeviceSettings { get; }
    }
}
