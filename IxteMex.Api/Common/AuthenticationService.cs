/*
 * Issues and tracks credential ids for plugin callers. A caller can authenticate as a predefined
 * user chosen by plugin name, by a digits-only pin, or as a given user after a connection-limit
 * check. GetCredentials keeps one Credentials per user in each of two modes, with pin and without
 * pin, and maps each credential id to a Session holding the user. GetUser turns a credential id
 * back into that user. The first issued credential starts a subscription to user entity changes,
 * and OnUserChanged drops sessions that no longer hold. All dictionaries are read and written
 * under syncObj.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.Licensing;

namespace IxteMex.Api.Common
{
    /// <summary>
    /// Реализация сервиса аутентификации
    /// </summary>
    internal sealed class AuthenticationService : IAuthenticationService, IDisposable
    {
        /// <summary>
        /// Compared against the plugin name constants in GetDefaultCredentials to choose which
        /// predefined user the default credentials belong to.
        /// </summary>
        private readonly string pluginName;

        private const string PluginNameDelivery = "IxteMex.Api.Delivery";

        private const string PluginNameDeliverySms = "IxteMex.Api.DeliverySms";

        private const string PluginNameTransport = "IxteMex.Api.Transport";

        /// <summary>
        /// Matched alongside PluginNameTransport, so both names resolve to the same transport user.
        /// </summary>
        private const string PluginNameTransportLegacy = "IxteMex.Api.braratroTransport";

        /// <summary>
        /// Keeps the pin the session was opened with, so a later pin change on the user can
        /// invalidate it.
        /// </summary>
        private sealed class Session
        {
            public IUser User { get; }

            public string Pin { get; }

            public Session(IUser user, string pin)
            {
                if (user == null)
                    throw new ArgumentNullException(nameof(user));

                User = user;
                Pin = pin;
             }
        }

        /// <summary>
        /// Одна сессия работы плагина должна иметь одни и те же данные сессии:
        /// - при конкуррентной работе пользователя с пином и без
        /// - по истечении пин-кода пользователя
        /// - по удалении пользователя
        /// </summary>
        private readonly Dictionary<Guid, AuthenticationService.Session> credentialIdsToSessions;            

        /// <summary>
        /// Keyed by user id, so repeated pin logins of the same user return the same Credentials
        /// object and id.
        /// </summary>
        private readonly Dictionary<Guid, Credentials> userIdsToCredentialsWithPin = new Dictionary<Guid, Credentials>();

        /// <summary>
        /// Kept apart from the pin cache, so one user can hold a pinless and a pin credential at
        /// once, each with its own id.
        /// </summary>
        private readonly Dictionary<Guid, Credentials> userIdsToCredentialsWithoutPin = new Dictionary<Guid, Credentials>();

        private readonly object syncObj;

        /// <summary>
        /// Null until the first credential is created, and assigned only once under the lock.
        /// </summary>
        private IDisposable subscription;

        public AuthenticationService(string pluginName)
        {
            credentialIdsToSessions = new Dictionary<Guid, AuthenticationService.Session>();

            syncObj = new object();

            this.pluginName = pluginName;
        }

        public void Dispose()
        {
            subscription?.Dispose();
        }

        /// <summary>
        /// Both delivery plugin names map to the delivery user, and any unmatched name maps to the
        /// default plugin user. The user is rejected if deleted or not an employee, then gets
        /// pinless credentials.
        /// </summary>
        public ICredentials GetDefaultCredentials(Func<string, Exception> createAuthenticationException)
        {
            if (createAuthenticationException == null)
                throw new ArgumentNullException(nameof(createAuthenticationException));

            Guid userId;
            if (LicensingHelper.IsNameMatch(PluginNameDelivery, pluginName))
                userId = PredefinedGuids.USER_DELIVERY.Id;
            else if (LicensingHelper.IsNameMatch(PluginNameDeliverySms, pluginName))
                userId = PredefinedGuids.USER_DELIVERY.Id;
            else if (LicensingHelper.IsNameMatch(PluginNameTransport, pluginName) || LicensingHelper.IsNameMatch(PluginNameTransportLegacy, pluginName))
                userId = PredefinedGuids.USER_TRANSPORT.Id;
            else
                userId = PredefinedGuids.USER_PLUGIN_DEFAULT.Id;

            var user = ServiceFactory.Instance.ServerEntities.Get<IUser>(userId);
            if (user.Deleted)
                throw createAuthenticationException($"User {user.Name} ({user.Id}) is deleted.");
            if (!user.IsEmployee)
                throw createAuthenticationException($"User {user.Name} ({user.Id}) isn't an employee.");

            return GetCredentials(user, null);
        }

        /// <summary>
        /// Checks run in order: null, then empty, then non-digits. So "" and "12a4" raise
        /// ArgumentException before any lookup. If several non-deleted employees share the pin, the
        /// first one returned is used.
        /// </summary>
        public ICredentials AuthenticateByPin(string pin, Func<string, Exception> createAuthenticationException)
        {
            if (pin == null)
                throw new ArgumentNullException(nameof(pin));
            if (createAuthenticationException == null)
                throw new ArgumentNullException(nameof(createAuthenticationException));

            if (pin.Length == 0)
                throw new ArgumentException("Pin is empty.", nameof(pin));
            if (!pin.All(char.IsDigit))
                throw new ArgumentException("Pin contains invalid characters. Only digits are allowed.", nameof(pin));

            var user =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(u => u.IsEmployee && u.Pin == pin)
                    .FirstOrDefault();
            if (user == null)
                throw createAuthenticationException("User with provided pin not found. Either pin is incorrect or user isn't an employee.");

            return GetCredentials(user, pin);
        }        

        /// <summary>
        /// Validates the user before asking the license service. A non-null result from
        /// CheckPluralConnection is used as the message of the authentication exception.
        /// </summary>
        public ICredentials AuthenticateByUser(IUser user, Guid clientId, Func<string, Exception> createAuthenticationException)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (createAuthenticationException == null)
                throw new ArgumentNullException(nameof(createAuthenticationException));
            if (clientId == Guid.Empty)
                throw new ArgumentException("Client id is empty.", nameof(clientId));
            if (user.Deleted)
                throw createAuthenticationException($"User {user.Name} ({user.Id}) is deleted.");
            if (!user.IsEmployee)
                throw createAuthenticationException($"User {user.Name} ({user.Id}) isn't an employee.");

            var exceeded = ServiceFactory.Instance.License.CheckPluralConnection(21057201, clientId);
            if (exceeded != null)
            {
                throw createAuthenticationException(exceeded);
            }

            return GetCredentials(user, null);
        }

        /// <summary>
        /// A null pin selects the pinless cache. On a cache miss, a fresh Guid becomes the
        /// credential id and is stored both in the mode cache and in credentialIdsToSessions. For
        /// example, user A logging in with "1234" twice gets one id, while A logging in without a
        /// pin gets a second, different id that also maps to A.
        /// </summary>
        private ICredentials GetCredentials(IUser user, string pin)
        {
            lock (syncObj)
            {
                Credentials credentials;
                if (pin == null)
                {
                    if (userIdsToCredentialsWithoutPin.TryGetValue(user.Id, out credentials))
                        return credentials;
                }
                else
                {
                    if (userIdsToCredentialsWithPin.TryGetValue(user.Id, out credentials))
                        return credentials;
                }

                var session = new Session(user, pin);

                credentials = new Credentials(Guid.NewGuid());
                if (pin == null)
                    userIdsToCredentialsWithoutPin[user.Id] = credentials;
                else
                    userIdsToCredentialsWithPin[user.Id] = credentials;
                credentialIdsToSessions[credentials.Id] = session;

                // Subscribing inside the lock means concurrent first calls cannot create two
                // subscriptions. Every user change event is then routed to OnUserChanged.
                if (subscription == null)
                {
                    subscription =
                        ServiceFactory.Instance.ServerEntities.GetObserverableFor<IUser>().Subscribe(
                            e => OnUserChanged(e.Entity, e.EventType));
                }

                return credentials;
            }
        }

        /// <summary>
        /// Returns the IUser captured when the session was created, not a freshly loaded one. An
        /// unknown or invalidated id makes the caller's factory exception be thrown after the lock
        /// is released.
        /// </summary>
        public IUser GetUser(Guid credentialsId, Func<Exception> createUserSessionInvalidException)
        {
            if (createUserSessionInvalidException == null)
                throw new ArgumentNullException(nameof(createUserSessionInvalidException));

            lock (syncObj)
            {
                AuthenticationService.Session session;
                if (credentialIdsToSessions.TryGetValue(credentialsId, out session))
                    return session.User;
            }
            throw createUserSessionInvalidException();
        }

        /// <summary>
        /// A pin session also ends when the stored pin differs from the user's current pin. For
        /// example, a session opened with "1234" ends when the user's pin becomes "5678". A pinless
        /// session ends only on removal, deletion or loss of employee status. After removal, the
        /// old id fails in GetUser, and the next login creates a new id.
        /// </summary>
        private void OnUserChanged(IUser user, EntityEventType eventType)
        {
            lock (syncObj)
            {
                Credentials credentials;
                if (userIdsToCredentialsWithPin.TryGetValue(user.Id, out credentials))
                {
                    var session = credentialIdsToSessions[credentials.Id];
                    if (eventType == EntityEventType.Removed || user.Deleted || !user.IsEmployee || user.Pin != session.Pin)
                    {
                        userIdsToCredentialsWithPin.Remove(user.Id);
                        credentialIdsToSessions.Remove(credentials.Id);
                    }
                }
                if (userIdsToCredentialsWithoutPin.TryGetValue(user.Id, out credentials))
                {
                    if (eventType == EntityEventType.Removed || user.Deleted || !user.IsEmployee)
                    {
                        userIdsToCredentialsWithoutPin.Remove(user.Id);
                        credentialIdsToSessions.Remove(credentials.Id);
                    }
                }
            }
        }
    }
}
