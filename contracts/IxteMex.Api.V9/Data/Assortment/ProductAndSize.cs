namespace IxteMex.Api.Data.Assortment
{
    public class ProductAndSize
    {
        public IProduct Product { get; set; }

        public IProductSize ProductSize { get; set; }
    }
}
