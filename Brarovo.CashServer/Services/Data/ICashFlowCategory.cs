namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A cash flow category from the back office, under which money movements (pay-ins and outs,
    /// prepayments) are reported.
    /// </summary>
    public interface ICashFlowCategory : IServerEntity
    {
    }
}
