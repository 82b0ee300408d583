/*
 * Pairs a user with an AuthType value, both read-only.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    public interface IUserSession
    {
        IUser User { get; }

        AuthType AuthType { get; }
    }
}
