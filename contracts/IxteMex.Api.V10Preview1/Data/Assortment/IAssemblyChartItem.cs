using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IAssemblyChartItem : IEntity
    {
        IProduct Product { get; }
        decimal AmountIn { get; }
        decimal AmountMiddle { get; }
        decimal AmountOut { get; }
        IProductSize ProductSize { get; }
        int SortOrder { get; }
    }
}
