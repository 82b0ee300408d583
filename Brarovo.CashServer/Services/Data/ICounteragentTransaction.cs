namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A cash session transaction with a counteragent.
    /// </summary>
    public interface ICounteragentTransaction : ICafeSessionTransaction
    {
    }
}
