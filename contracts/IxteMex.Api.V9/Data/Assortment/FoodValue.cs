namespace IxteMex.Api.Data.Assortment
{
    public class FoodValue
    {
    }
}
