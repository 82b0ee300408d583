namespace IxteMex.Api.Devices
{
    public interface ICashRegisterFactory : IDeviceFactory
    {
    }
}
