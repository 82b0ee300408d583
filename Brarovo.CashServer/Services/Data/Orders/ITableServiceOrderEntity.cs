namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// A stored table service order (client card and payments limit) that can create its own
    /// builder.
    /// </summary>
    public interface ITableServiceOrderEntity : IBaseOrderEntity, ITableServiceOrder
    {
    }
}
