/*
 * Pairs a user with the way they authenticated, and rejects a null user at construction so User is
 * never null.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	internal sealed class UserSession: IUserSession
	{
		public IUser User { get; }
		public AuthType AuthType { get; }

		public UserSession(IUser user, AuthType authType)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}
			User = user;
			AuthType = authType;
		}
	}
}
