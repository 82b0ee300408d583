/*
 * Declares the user and role administration operations. These add or remove a role for a user, set
 * a user's main role, set a user's password through the string passwordSha1Hash, and set
 * permission states for a user or a role. Permission states can be set one at a time or as a whole
 * map, and ListAllPermissions returns every permission as PermissionDto objects. Each operation is
 * offered three ways: returning an IServiceMethodCall, taking error and result callbacks, or
 * returning a Task with an optional timeout. Only ListAllPermissions yields data; every other
 * operation's typed forms return object and its callback takes a plain Action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IPermissionService
    {
        IServiceMethodCall<object> AddRole(User user, Role role);
        IServiceMethodCall<List<PermissionDto>> ListAllPermissions();
        IServiceMethodCall<object> RemoveRole(User user, Role role);
        IServiceMethodCall<object> SetMainRole(User user, Role role);
        IServiceMethodCall<object> SetPasswordForUser(User user, string passwordSha1Hash);
        /// <summary>
        /// Single-permission forms take one Permission and the PermissionState to give it. The role
        /// and user variants have the same shape apart from the target.
        /// </summary>
        IServiceMethodCall<object> SetPermissionForRole(Role role, Permission permission, PermissionState state);
        IServiceMethodCall<object> SetPermissionForUser(User user, Permission permission, PermissionState state);
        /// <summary>
        /// The map forms set several permissions in one call. Because the argument is a Dictionary,
        /// each Permission can appear only once, so one map cannot give a permission two states,
        /// and it cannot hold a null key.
        /// </summary>
        IServiceMethodCall<object> SetPermissionsForRole(Role role, Dictionary<Permission, PermissionState> permissionsMap);
        IServiceMethodCall<object> SetPermissionsForUser(User user, Dictionary<Permission, PermissionState> permissionsMap);
        void AddRole(User user, Role role, AsyncErrorHandler errorHandler, Action resultHandler);
        /// <summary>
        /// ListAllPermissions is the only callback form here whose handler receives a value, the
        /// List&lt;PermissionDto&gt;.
        /// </summary>
        void ListAllPermissions(AsyncErrorHandler errorHandler, Action<List<PermissionDto>> resultHandler);
        void RemoveRole(User user, Role role, AsyncErrorHandler errorHandler, Action resultHandler);
        void SetMainRole(User user, Role role, AsyncErrorHandler errorHandler, Action resultHandler);
        void SetPasswordForUser(User user, string passwordSha1Hash, AsyncErrorHandler errorHandler, Action resultHandler);
        void SetPermissionForRole(Role role, Permission permission, PermissionState state, AsyncErrorHandler errorHandler, Action resultHandler);
        void SetPermissionForUser(User user, Permission permission, PermissionState state, AsyncErrorHandler errorHandler, Action resultHandler);
        void SetPermissionsForRole(Role role, Dictionary<Permission, PermissionState> permissionsMap, AsyncErrorHandler errorHandler, Action resultHandler);
        void SetPermissionsForUser(User user, Dictionary<Permission, PermissionState> permissionsMap, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> AddRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<PermissionDto>> ListAllPermissions(object asyncState, TimeSpan? requestTimeout = null);
        Task<object> RemoveRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetMainRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetPasswordForUser(User user, string passwordSha1Hash, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetPermissionForRole(Role role, Permission permission, PermissionState state, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetPermissionForUser(User user, Permission permission, PermissionState state, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetPermissionsForRole(Role role, Dictionary<Permission, PermissionState> permissionsMap, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetPermissionsForUser(User user, Dictionary<Permission, PermissionState> permissionsMap, object asyncState, TimeSpan? requestTimeout = null);
    }
}
