namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Проводка комиссии агрегатора (доставки) при закрытии заказа.
    /// </summary>
    public interface IAggregatorCommissionTransaction : IAccountingTransaction
    {
    }
}
