/*
 * Exposes a device factory's identity and its default device settings.
 */
using Brarovo.Data;

namespace IxteMex.Api.Devices
{
    internal interface IDeviceFactoryWrapper
    {
        Factory FactoryInfo { get; }
        ExternalDeviceSettings DefaultDeviceSettings { get; }
    }
}
