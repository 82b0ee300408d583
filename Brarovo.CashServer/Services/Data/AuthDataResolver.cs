namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of authorization data (IAuthData) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class AuthDataResolver
    {
    }
}
