namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// A stored fast food order (its owner terminal) that can create its own builder.
    /// </summary>
    public interface IFastFoodOrderEntity : IBaseOrderEntity, IFastFoodOrder
    {
    }
}
