namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// A stored common (table service or fast food) order that can create its own builder.
    /// </summary>
    public interface ICommonOrderEntity : IBaseOrderEntity, ICommonOrder
    {
    }
}
