namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductBatch
    {
    }
}
