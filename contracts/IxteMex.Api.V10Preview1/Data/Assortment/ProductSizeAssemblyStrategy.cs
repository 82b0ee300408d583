namespace IxteMex.Api.Data.Assortment
{
    public enum ProductSizeAssemblyStrategy
    {
        ON_SUM,
        SEPARATELY,
        NormalStrategy,
        AlwaysBigSize,
    }
}
