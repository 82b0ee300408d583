/*
 * Declares user authentication, personal-session and role handling, per-user start page and orders
 * view settings, and permission checks; it is also initable and exposed over IPC. The Auth methods
 * each return a string, and Logout takes no user. PersonalSessionsChanged is an observable stream
 * of session changes, while GetAllPersonalSessions maps each user to a PersonalSessionInfo.
 */
using System;
using System.Collections.Generic;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    public interface IUserService : IInitable, IExternalIpcService
    {
        string AuthByCard(IUser user);
        string AuthByKey(IUser user);
        /// <summary>
        /// Unlike the other Auth methods, this takes a raw PIN string instead of an IUser.
        /// </summary>
        string AuthByPin(string pin);
        string AuthForKDSScreen(IUser user);
        void Logout();
        IReadOnlyCollection<IUser> SearchUserToAuthorize(Func<IUser, bool> filter);

        bool OpenPersonalSession(IUser user, DateTime date, IRole role);
        bool ClosePersonalSession(IUser user, DateTime date, bool sendSync);
        /// <summary>
        /// Bulk overload that takes one close time per user key; sendSync appears in both
        /// overloads.
        /// </summary>
        bool ClosePersonalSession(IDictionary<IUser, DateTime> sessionsToClose, bool sendSync);

        bool HasPersonalSession(IUser user);
        DateTime GetPersonalSessionStartDate(IUser user);

        IRole TryGetCurrentRole(IUser user);
        bool RoleChangeAvailableFor(IUser user);
        bool ChangeRole(IUser user, DateTime changeTime, IRole role);

        IDictionary<IUser, PersonalSessionInfo> GetAllPersonalSessions();

        IEnumerable<IUser> GetAllPersonalSessionsUsers();

        IObservable<PersonalSessionsChangedEventArgs> PersonalSessionsChanged { get; }

        UserStartPage StartPage { get; set; }

        OrdersViewMode OrdersView { get; set; }

        bool Allowed(IUser user, Permission permission);
        bool Allowed(IUser user, params Permission[] permissions);
        /// <summary>
        /// checkMode picks All or Any from PermissionsCheckMode, and this overload also takes an
        /// explicit role.
        /// </summary>
        bool Allowed(IUser user, IRole role, PermissionsCheckMode checkMode, params Permission[] permissions);
        bool Allowed(IUser user, PermissionsCheckMode checkMode, params Permission[] permissions);
        bool AllowedAny(IUser user, params Permission[] permissions);
        bool AllowedAny(IUser user, IEnumerable<Permission> permissions);
    }

    /// <summary>
    /// Chooses between All and Any for the Allowed overloads that take a list of permissions.
    /// </summary>
    public enum PermissionsCheckMode
    {
        All,
        Any
    }
}
