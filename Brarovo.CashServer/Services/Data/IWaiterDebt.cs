namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// The front's one record of the waiters' outstanding debts, per waiter and cash register.
    /// </summary>
    public interface IWaiterDebt : ISynchronizedFrontEntity
    {
    }
}
