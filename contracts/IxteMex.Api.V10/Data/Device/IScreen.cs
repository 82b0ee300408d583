namespace IxteMex.Api.Data.Device
{
    public interface IScreen
    {
    }
}
