/*
 * Permission checker for the current service session user: permissions are tested against the
 * active session's user, and there is no prompt. With no active session the user is null and every
 * permission is refused. Auth data is built fresh from that user on each successful check, and the
 * description overload ignores its text and passes force as false.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
	public sealed class ServicePermissionChecker : IPermissionChecker
	{
		public bool IsSilent => true;

		public IUser User => ServiceFactory.Instance.CurrentUser.ActiveSession?.User;

		public bool UserAllowed(Permission permission)
		{
			var currentUser = User;
			return currentUser != null && currentUser.Allowed(permission);
		}

		public IAuthData CheckPermission(Permission permission, bool force)
		{
			// Null is returned when force is set or the session user lacks the permission;
			// otherwise auth data for the same user is created.
			if(force || !UserAllowed(permission))
				return null;

			return ServiceFactory.Instance.DataFactory.CreateAuthData(User);
		}

		public IAuthData CheckPermission(Permission permission, string description)
		{
			return CheckPermission(permission, false);
		}
	}
}
