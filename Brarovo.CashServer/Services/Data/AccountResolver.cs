namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of an account (IAccount) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class AccountResolver
    {
    }
}
