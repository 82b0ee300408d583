namespace IxteMex.Api.Devices
{
    public interface IScale
    {
    }
}
