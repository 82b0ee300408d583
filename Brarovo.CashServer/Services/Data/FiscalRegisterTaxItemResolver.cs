namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of a fiscal register tax item that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class FiscalRegisterTaxItemResolver
    {
    }
}
