namespace IxteMex.Api.Devices
{
    public interface ICashRegister
    {
    }
}
