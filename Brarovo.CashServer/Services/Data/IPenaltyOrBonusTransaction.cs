namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A penalty or bonus paid to or taken from an employee in a cash session.
    /// </summary>
    public interface IPenaltyOrBonusTransaction : ICounteragentTransaction
    {
    }
}
