/*
 * Permission contract for a user: a plain allowed test, and two checks that return auth data, one
 * taking a force flag and the other a description.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Helpers
{
    public interface IPermissionChecker
    {
        bool IsSilent { get; }
        IUser User { get; }
        bool UserAllowed(Permission permission);
        IAuthData CheckPermission(Permission permission, bool force);
        IAuthData CheckPermission(Permission permission, string description);
    }
}
