namespace IxteMex.Api.Data.Taxes
{
    public interface ITaxCategory
    {
    }
}
