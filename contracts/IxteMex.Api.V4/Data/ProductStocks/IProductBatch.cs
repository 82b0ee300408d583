namespace IxteMex.Api.V4.Data.ProductStocks
{
    public interface IProductBatch
    {

    }
}
