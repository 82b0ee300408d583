namespace IxteMex.Api.Devices
{
    public interface IDevice
    {
    }
}
