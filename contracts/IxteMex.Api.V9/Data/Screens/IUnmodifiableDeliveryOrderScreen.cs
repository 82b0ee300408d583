namespace IxteMex.Api.Data.Screens
{
    public interface IUnmodifiableDeliveryOrderScreen
    {
    }
}
