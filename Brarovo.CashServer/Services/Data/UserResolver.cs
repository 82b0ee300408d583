namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of a user (IUser) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class UserResolver
    {
    }
}
