using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Describes one change to the set of open personal sessions as three parts: opened sessions,
    /// closed sessions and role changes, any of which may be empty.
    /// </summary>
    public sealed class PersonalSessionsChangedEventArgs
    {
        /// <summary>
        /// Shared empty instances spare an allocation for each event; ClosedSessions exposes a
        /// mutable HashSet, so these must never be written to.
        /// </summary>
        private static readonly HashSet<IUser> EmptyClosedSessions = new HashSet<IUser>();
        private static readonly IReadOnlyDictionary<IUser, PersonalSessionInfo> EmptyOpenedSessions = new Dictionary<IUser, PersonalSessionInfo>(0);
        private static readonly IReadOnlyDictionary<IUser, PersonalSessionInfo> EmptyRolesChangedSessions = new Dictionary<IUser, PersonalSessionInfo>(0);

        private PersonalSessionsChangedEventArgs(
            [NotNull] IReadOnlyDictionary<IUser, PersonalSessionInfo> openedSessions,
            [NotNull] HashSet<IUser> closedSessions,
            [NotNull] IReadOnlyDictionary<IUser, PersonalSessionInfo> roleChangedSessions,
            bool changedByOtherTerminal)
        {
            OpenedSessions = openedSessions;
            ClosedSessions = closedSessions;
            RoleChangedSessions = roleChangedSessions;
            ChangedByOtherTerminal = changedByOtherTerminal;
        }

        /// <summary>
        /// Аргументы для события при открытии сессии.
        /// </summary>
        public static PersonalSessionsChangedEventArgs SessionOpened([NotNull] IUser user, [NotNull] PersonalSessionInfo sessionInfo, [NotNull] bool changedByOtherTerminal)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (sessionInfo == null) { throw new ArgumentNullException(nameof(sessionInfo)); }
            return new PersonalSessionsChangedEventArgs(new Dictionary<IUser, PersonalSessionInfo>(1) { { user, sessionInfo } }, EmptyClosedSessions, EmptyRolesChangedSessions, changedByOtherTerminal);
        }

        /// <summary>
        /// Аргументы для события при смене роли у сессии.
        /// </summary>
        /// <param name="user">Пользователь, у которого сменили роль.</param>
        /// <param name="sessionInfo">Информация о сессии пользователя.</param>
        /// <param name="changedByOtherTerminal">Смена роли была на другом терминале.</param>
        public static PersonalSessionsChangedEventArgs SessionRoleChanged([NotNull] IUser user, [NotNull] PersonalSessionInfo sessionInfo, [NotNull] bool changedByOtherTerminal)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (sessionInfo == null) { throw new ArgumentNullException(nameof(sessionInfo)); }
            return new PersonalSessionsChangedEventArgs(EmptyOpenedSessions, EmptyClosedSessions, new Dictionary<IUser, PersonalSessionInfo>(1) { { user, sessionInfo } }, changedByOtherTerminal);
        }

        /// <summary>
        /// Аргументы для события при закрытии сессии.
        /// </summary>
        /// <param name="users">Пользователи, чья сессия была закрыта.</param>
        /// <param name="changedByOtherTerminal">Закрытие сессии было на другом терминале.</param>
        public static PersonalSessionsChangedEventArgs SessionsClosed([NotNull] IEnumerable<IUser> users, [NotNull] bool changedByOtherTerminal)
        {
            if (users == null) { throw new ArgumentNullException(nameof(users)); }
            // Copying into a HashSet drops duplicate users and detaches the result from the
            // caller's sequence.
            return new PersonalSessionsChangedEventArgs(EmptyOpenedSessions, new HashSet<IUser>(users), EmptyRolesChangedSessions, changedByOtherTerminal);
        }

        /// <returns>Аргументы, содержащие разницу между новыми и старыми сессиями. Никогда не возвращается <c>null</c>.</returns>
        public static PersonalSessionsChangedEventArgs Diff([NotNull] IDictionary<IUser, PersonalSessionInfo> oldOpenSessions,
                                                            [NotNull] IDictionary<IUser, PersonalSessionInfo> newOpenedSessions,
                                                            [NotNull] bool changedByOtherTerminal)
        {
            if (oldOpenSessions == null) { throw new ArgumentNullException(nameof(oldOpenSessions)); }
            if (newOpenedSessions == null) { throw new ArgumentNullException(nameof(newOpenedSessions)); }

            // Users present only in the new map count as opened, with their new session info.
            var openedUsers = newOpenedSessions.Except(oldOpenSessions, kvp => kvp.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            // Users present only in the old map count as closed.
            var closedUsers = oldOpenSessions.Keys.Except(newOpenedSessions.Keys).ToHashSetImplicit();
            // Users present in both maps count as role changed when the role object differs by
            // reference, and they carry the new session info. An equal but separate role instance
            // still counts as a change. For example, old {A, B} and new {B, C} with B's role
            // replaced give opened {C}, closed {A} and role changed {B}.
            var changedUsers = oldOpenSessions.Join(newOpenedSessions, kvp => kvp.Key, kvp => kvp.Key, (oldSession, newSession) => Tuples.Triplet(oldSession.Key, oldSession.Value, newSession.Value))
                .Where(triplet => !ReferenceEquals(triplet.Second.Role, triplet.Third.Role)).ToDictionary(triplet => triplet.First, triplet => triplet.Third);

            return new PersonalSessionsChangedEventArgs(openedUsers, closedUsers, changedUsers, changedByOtherTerminal);
        }

        /// <summary>
        /// Пользователи, у которых закрылись сессии.
        /// </summary>
        public HashSet<IUser> ClosedSessions { get; }
        /// <summary>
        /// Пользователи, у которых открылись сессии.
        /// </summary>
        public IReadOnlyDictionary<IUser, PersonalSessionInfo> OpenedSessions { get; }
        /// <summary>
        /// Пользователи, у которых сменили роль.
        /// </summary>
        public IReadOnlyDictionary<IUser, PersonalSessionInfo> RoleChangedSessions { get; }

        public bool ChangedByOtherTerminal { get; }

        /// <summary>
        /// True when the diff found no difference, so the event can be skipped.
        /// </summary>
        public bool IsEmpty => OpenedSessions.Count == 0 && ClosedSessions.Count == 0 && RoleChangedSessions.Count == 0;

        /// <summary>
        /// Проверяет, содержит ли данный экземпляр аргументов событие о закрытии сессии данного пользователя.
        /// </summary>
        public bool ContainsSessionCloseFor(IUser user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            return ClosedSessions.Contains(user);
        }

        /// <summary>
        /// Проверяет, содержит ли данный экземпляр аргументов событие об открытии сессии данного пользователя.
        /// </summary>
        public bool ContainsSessionOpenFor(IUser user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            return OpenedSessions.ContainsKey(user);
        }

        /// <summary>
        /// Проверяет, данный экземпляр аргументов содержит событие о смене роли пользователя.
        /// </summary>
        public bool ContainsSessionChangeRoleFor(IUser user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            return RoleChangedSessions.ContainsKey(user);
        }

        /// <returns>
        /// Если данный экземпляр аргументов содержит событие об открытии сессии данного пользователя.
        /// - то возвращает дату/время открытия сессии данного пользователя
        /// - иначе — <c>null</c>
        /// </returns>
        public DateTime? GetSessionOpenTimeFor(IUser user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            // Returns a time only for sessions opened in this event; a user whose role changed or
            // who was already logged in gets null.
            return OpenedSessions.TryGetValue(user, out var sessionInfo)
                ? sessionInfo.OpenTime
                : null;
        }
    }
}
