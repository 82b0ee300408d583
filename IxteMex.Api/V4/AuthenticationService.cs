/*
 * Authenticates employees by a digit-only PIN and keeps at most one credentials token per user,
 * each mapped to a session holding the user and the PIN used at login. AuthenticateByPin finds a
 * non-deleted employee with that PIN and either reuses that user's existing credentials or issues
 * new ones. GetUser turns credentials back into the user. User change events reach OnUserChanged,
 * which drops the user's credentials and session once the user is removed, deleted or given a
 * different PIN. Both dictionaries are read and written only under syncObj and are always changed
 * together.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V4
{
    internal sealed class AuthenticationService
    {
        public AuthenticationService()
        {
            // Subscribing at construction means invalidation is active before any credentials are
            // handed out.
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<IUser>()
                                                  .Subscribe(
                                                      e => OnUserChanged(e.Entity, e.EventType));
        }

        #region Services

        public ICredentials AuthenticateByPin(string pin)
        {
            if (pin == null) throw new ArgumentNullException("pin");
            if (pin.Length == 0) throw new ArgumentException("Pin is empty", "pin");
            // A value such as "12a4" is rejected here, before the user store is queried.
            if (!pin.All(Char.IsDigit)) throw new ArgumentException("Pin contains invalid characters. Only digits are allowed.", "pin");

            // If several employees share the PIN, FirstOrDefault takes whichever one the query
            // returns first.
            var user = ServiceFactory.Instance.ServerEntities
                                               .GetAllNotDeleted<IUser>(u => u.IsEmployee && u.Pin == pin)
                                               .FirstOrDefault();
            if (user == null)
                throw new AuthenticationException("User with provided pin not found. Either pin is incorrect or user isn't an employee.");

            lock (syncObj)
            {
                ICredentials credentials;
                // A repeated login by the same user returns the credentials already issued instead
                // of opening a second session.
                if (userIdsToCredentials.TryGetValue(user.Id, out credentials))
                    return credentials;
                var session = new Session(user, pin);
                credentials = new Credentials(Guid.NewGuid());
                // These two writes keep the invariant that every credentials value in the first
                // map has a session in the second.
                userIdsToCredentials[user.Id] = credentials;
                credentialIdsToSessions[credentials.Id] = session;
                return credentials;
            }
        }

        public IUser GetUser(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            lock (syncObj)
            {
                Session session;
                if (credentialIdsToSessions.TryGetValue(credentials.Id, out session))
                    return session.User;
            }

            // Thrown for unknown credentials and for credentials dropped by OnUserChanged.
            throw new UserSessionInvalidException();
        }

        #endregion

        #region Event handlers

        private void OnUserChanged(IUser user, EntityEventType eventType)
        {
            lock (syncObj)
            {
                ICredentials credentials;
                if (!userIdsToCredentials.TryGetValue(user.Id, out credentials)) return;
                // The indexer relies on the invariant above and does not expect a missing session.
                var session = credentialIdsToSessions[credentials.Id];
                // The session survives only a non-removal event for a user who is not deleted and
                // whose PIN is unchanged; changing the PIN from 1234 to 5678 drops it, so GetUser
                // then throws for the old credentials.
                if (eventType != EntityEventType.Removed && !user.Deleted && user.Pin == session.Pin) return;
                userIdsToCredentials.Remove(user.Id);
                credentialIdsToSessions.Remove(credentials.Id);
            }
        }

        #endregion

        #region Nested items

        private sealed class Session
        {
            public readonly IUser User;
            public readonly string Pin;
            public Session(IUser user, string pin)
            {
                if (user == null) throw new ArgumentNullException("user");
                User = user;
                Pin = pin;
            }
        }

        #endregion

        #region Fields

        private readonly Dictionary<Guid, ICredentials> userIdsToCredentials = new Dictionary<Guid, ICredentials>();
        private readonly Dictionary<Guid, Session> credentialIdsToSessions = new Dictionary<Guid, Session>();
        private readonly object syncObj = new object();

        #endregion
    }
}
