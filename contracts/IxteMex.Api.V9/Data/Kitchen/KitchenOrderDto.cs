namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderDto
    {
    }
}
