namespace IxteMex.Api.Data.Brd
{
    public class DeliveryPoint
    {
    }
}
