/*
 * Answers permission questions for the user of the currently active session. The user comes from
 * the service factory's user session. A permission check yields auth data for that user only when
 * the user holds the permission and the check is not forced.
 */
using System;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
internal sealed class ServicePermissionChecker : Helpers.IPermissionChecker
	{
	public Data.IUser User
		{
		get
			{
			// With no active session the user is null, so UserAllowed returns false.
			var ctx = ServiceFactory.Instance.Users.ActiveSession;
			if(ctx == null)
				return null;
			return ctx.User;
			}
		}

	public Boolean UserAllowed(Permission permission)
		{
		var u = User;
		return u != null && u.Allowed(permission);
		}

	public Services.Data.IAuthData CheckPermission(Permission permission, Boolean force)
		{
		// A forced check and a denied check both return null.
		if(force || !UserAllowed(permission))
			return null;
		return ServiceFactory.Instance.DataFactory.CreateAuthData(User);
		}

	public Services.Data.IAuthData CheckPermission(Permission permission, String description)
		{
		return CheckPermission(permission, false);
		}
	}
}
