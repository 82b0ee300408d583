/*
 * Authenticates employees by an all-digit PIN and keeps one set of credentials per user in memory,
 * using two maps: user id to credentials, and credentials id to a session holding the user and the
 * PIN used to log in. Logging in again as the same user returns the credentials already issued.
 * GetUser maps credentials back to the user and throws once the session is gone. User entity
 * change events drop a session when the user is removed, marked deleted or has a new PIN, so old
 * credentials stop resolving. Both maps are read and written only under a single lock.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V5
{
    internal sealed class AuthenticationService
    {
        /// <summary>
        /// Keeps the PIN from login so OnUserChanged can tell when the user's PIN has since
        /// changed.
        /// </summary>
        private sealed class Session
        {
            public readonly IUser User;

            public readonly string Pin;

            public Session(IUser user, string pin)
            {
                if (user == null)
                {
                    throw new ArgumentNullException("user");
                }
                User = user;
                Pin = pin;
            }
        }

        public AuthenticationService()
        {
            // Every IUser change event is routed to OnUserChanged for as long as this instance
            // keeps the subscription.
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<IUser>().Subscribe(e => OnUserChanged(e.Entity, e.EventType));
        }

        public ICredentials AuthenticateByPin(string pin)
        {
            if (pin == null)
            {
                throw new ArgumentNullException("pin");
            }
            if (pin.Length == 0)
            {
                throw new ArgumentException("Pin is empty", "pin");
            }
            // A PIN such as "12a4" is rejected here, before any user lookup.
            if (!pin.All(Char.IsDigit))
            {
                throw new ArgumentException("Pin contains invalid characters. Only digits are allowed.", "pin");
            }
            // Only non-deleted employees match; if two share the PIN, FirstOrDefault takes
            // whichever comes first.
            var user = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(
                u => u.IsEmployee && u.Pin == pin).FirstOrDefault();
            if (user == null)
            {
                throw new AuthenticationException("User with provided pin not found. Either pin is incorrect or user isn't an employee.");
            }
            lock (syncObj)
            {
                ICredentials credentials;
                // No new session is made here, so the stored PIN stays the one from the first
                // login.
                if (userIdsToCredentials.TryGetValue(user.Id, out credentials))
                {
                    return credentials;
                }
                var session =  new Session(user, pin);
                credentials = new Credentials(Guid.NewGuid());
                // Both maps are written together so each credentials id has exactly one session;
                // OnUserChanged relies on this when it uses the indexer.
                userIdsToCredentials[user.Id] = credentials;
                credentialIdsToSessions[credentials.Id] = session;
                return credentials;
            }
        }

        public IUser GetUser(ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            lock (syncObj)
            {
                Session session;
                if (credentialIdsToSessions.TryGetValue(credentials.Id, out session))
                {
                    return session.User;
                }
            }
            // Unknown or dropped credentials end here, after the lock is released.
            throw new UserSessionInvalidException();
        }

        private void OnUserChanged(IUser user, EntityEventType eventType)
        {
            lock (syncObj)
            {
                ICredentials credentials;
                if (!userIdsToCredentials.TryGetValue(user.Id, out credentials))
                {
                    return;
                }
                // Cannot miss, because the two maps are always updated as a pair.
                var session = credentialIdsToSessions[credentials.Id];
                // The session survives only if the event is not a removal, the user is not deleted
                // and the PIN still matches.
                if (eventType != EntityEventType.Removed && !user.Deleted && user.Pin == session.Pin)
                {
                    return;
                }
                userIdsToCredentials.Remove(user.Id);
                credentialIdsToSessions.Remove(credentials.Id);
            }
        }

        private readonly Dictionary<Guid, ICredentials> userIdsToCredentials = new Dictionary<Guid, ICredentials>();
        private readonly Dictionary<Guid, Session> credentialIdsToSessions = new Dictionary<Guid, Session>();

        private readonly object syncObj = new object();
    }
}
