/*
 * Authenticates employees by PIN and keeps one credentials object per user, mapped to a session
 * that remembers the user and the PIN it was issued for. AuthenticateByPin fills both maps and
 * GetUser reads through them. A subscription to user changes, set up in the constructor, drops a
 * session once its user is removed, deleted or given another PIN. All three paths share the maps
 * under syncObj.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using Brarovo.Framework.Attributes.JetBrains;
using EntityEventType = Brarovo.CashServer.Services.EntityEventType;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V6
{
	internal sealed class AuthenticationService
	{
		/// <summary>
		/// The two maps are only changed together under syncObj, so a user id found here always has
		/// its session in credentialIdsToSessions.
		/// </summary>
		private readonly Dictionary<Guid, ICredentials> userIdsToCredentials = new Dictionary<Guid, ICredentials>();
		private readonly Dictionary<Guid, Session> credentialIdsToSessions = new Dictionary<Guid, Session>();
		private readonly object syncObj = new object();

		public AuthenticationService()
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<IUser>().Subscribe(e => OnUserChanged(e.Entity, e.EventType));
		}

		[NotNull]
		public ICredentials AuthenticateByPin([NotNull] string pin)
		{
			if (pin == null)
				throw new ArgumentNullException("pin");
			if (pin.Length == 0)
				throw new ArgumentException("Pin is empty", "pin");
			if (!pin.All(Char.IsDigit))
				throw new ArgumentException("Pin contains invalid characters. Only digits are allowed.", "pin");

			// Only employees match; if several share the PIN, the first one returned is used.
			var user = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(u => u.IsEmployee && u.Pin == pin).FirstOrDefault();
			if (user == null)
				throw new AuthenticationException("User with provided pin not found. Either pin is incorrect or user isn't an employee.");

			lock (syncObj)
			{
				ICredentials creds;
				// Repeated logins by the same user return the same credentials instead of opening
				// a second session.
				if (userIdsToCredentials.TryGetValue(user.Id, out creds))
				{
					return creds;
				}

				var session = new Session(user, pin);
				creds = new Credentials(Guid.NewGuid());
				userIdsToCredentials[user.Id] = creds;
				credentialIdsToSessions[creds.Id] = session;
				return creds;
			}
		}

		[NotNull]
		public IUser GetUser(ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			lock (syncObj)
			{
				Session session;
				if (credentialIdsToSessions.TryGetValue(credentials.Id, out session))
				{
					return session.User;
				}
			}
			throw new UserSessionInvalidException();
		}

		private void OnUserChanged(IUser user, EntityEventType eventType)
		{
			lock (syncObj)
			{
				ICredentials creds;
				if (!userIdsToCredentials.TryGetValue(user.Id, out creds))
					return;

				var session = credentialIdsToSessions[creds.Id];
				// For example, a session issued for PIN "1234" is dropped once the user's PIN
				// becomes "5678"; the old credentials then make GetUser throw
				// UserSessionInvalidException, and the next login issues a new id.
				var isSessionInvalid = eventType == EntityEventType.Removed || user.Deleted || user.Pin != session.Pin;

				if (isSessionInvalid)
				{
					userIdsToCredentials.Remove(user.Id);
					credentialIdsToSessions.Remove(creds.Id);
				}
			}
		}

		private sealed class Session
		{
			public readonly IUser User;
			public readonly string Pin;

			public Session([NotNull] IUser user, string pin)
			{
				if (user == null) throw new ArgumentNullException("user");
				User = user;
				Pin = pin;
			}
		}
	}
}
