/*
 * Exposes the remote "permission" operations as ordinary C# methods. The constructor builds one
 * RemoteMethodCaller per operation, naming it and registering each argument's name and type. Every
 * public method packs its parameters into an object array and hands it to the matching caller.
 * Each operation is offered three ways: CreateCall returns an IServiceMethodCall<T>, CallAsync
 * takes an error handler and a result callback, and Call returns a Task<T> with an async state and
 * an optional timeout. The callers are the only state, built once and shared by all three forms of
 * the same operation.
 */
namespace Brarovo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    // It is intended for internal use only
    // ReSharper disable once InconsistentNaming
    internal class PermissionService : IPermissionService
    {
        /// <summary>
        /// One caller per remote operation; each is readonly and set only in the constructor, so
        /// all three overloads of one operation go through the same configured instance.
        /// </summary>
        private readonly RemoteMethodCaller addRoleCaller;
        /// <summary>
        /// Registered with no arguments, so its calls below pass an empty object array.
        /// </summary>
        private readonly RemoteMethodCaller listAllPermissionsCaller;
        private readonly RemoteMethodCaller removeRoleCaller;
        private readonly RemoteMethodCaller setMainRoleCaller;
        private readonly RemoteMethodCaller setPasswordForUserCaller;
        private readonly RemoteMethodCaller setPermissionForRoleCaller;
        private readonly RemoteMethodCaller setPermissionForUserCaller;
        private readonly RemoteMethodCaller setPermissionsForRoleCaller;
        private readonly RemoteMethodCaller setPermissionsForUserCaller;

        /// <summary>
        /// The order of AddArg calls for each caller fixes the position each value must take in the
        /// object arrays built by the methods below. The arrays are positional and every element is
        /// object, so a mismatch between the two orders is not caught at compile time. Adding an
        /// argument means changing this list and all three overloads that use that caller.
        /// </summary>
        internal PermissionService()
        {
            this.addRoleCaller = new RemoteMethodCaller("permission", "addRole");
            this.addRoleCaller.AddArg("user", typeof(User));
            this.addRoleCaller.AddArg("role", typeof(Role));
            this.listAllPermissionsCaller = new RemoteMethodCaller("permission", "listAllPermissions");
            this.removeRoleCaller = new RemoteMethodCaller("permission", "removeRole");
            this.removeRoleCaller.AddArg("user", typeof(User));
            this.removeRoleCaller.AddArg("role", typeof(Role));
            this.setMainRoleCaller = new RemoteMethodCaller("permission", "setMainRole");
            this.setMainRoleCaller.AddArg("user", typeof(User));
            this.setMainRoleCaller.AddArg("role", typeof(Role));
            this.setPasswordForUserCaller = new RemoteMethodCaller("permission", "setPasswordForUser");
            this.setPasswordForUserCaller.AddArg("user", typeof(User));
            // The string is registered and sent as given; nothing in this class hashes it or
            // checks its format.
            this.setPasswordForUserCaller.AddArg("passwordSha1Hash", typeof(string));
            this.setPermissionForRoleCaller = new RemoteMethodCaller("permission", "setPermissionForRole");
            this.setPermissionForRoleCaller.AddArg("role", typeof(Role));
            this.setPermissionForRoleCaller.AddArg("permission", typeof(Permission));
            this.setPermissionForRoleCaller.AddArg("state", typeof(PermissionState));
            this.setPermissionForUserCaller = new RemoteMethodCaller("permission", "setPermissionForUser");
            this.setPermissionForUserCaller.AddArg("user", typeof(User));
            this.setPermissionForUserCaller.AddArg("permission", typeof(Permission));
            this.setPermissionForUserCaller.AddArg("state", typeof(PermissionState));
            this.setPermissionsForRoleCaller = new RemoteMethodCaller("permission", "setPermissionsForRole");
            this.setPermissionsForRoleCaller.AddArg("role", typeof(Role));
            // The whole map is registered as one argument, so a set of permission states travels
            // in a single call rather than one call per permission as with
            // setPermissionForRoleCaller.
            this.setPermissionsForRoleCaller.AddArg("permissionsMap", typeof(Dictionary<Permission, PermissionState>));
            this.setPermissionsForUserCaller = new RemoteMethodCaller("permission", "setPermissionsForUser");
            this.setPermissionsForUserCaller.AddArg("user", typeof(User));
            this.setPermissionsForUserCaller.AddArg("permissionsMap", typeof(Dictionary<Permission, PermissionState>));
        }

        /// <summary>
        /// CreateCall overloads return the IServiceMethodCall&lt;T&gt; that CreateCall builds from
        /// the packed arguments, with no callback or Task involved. Operations without a result use
        /// object as T.
        /// </summary>
        public IServiceMethodCall<object> AddRole(User user, Role role)
        {
            return this.addRoleCaller.CreateCall<object>(new object[] { user, role });
        }

        public IServiceMethodCall<List<PermissionDto>> ListAllPermissions()
        {
            // An empty array matches the empty argument list registered for listAllPermissions.
            return this.listAllPermissionsCaller.CreateCall<List<PermissionDto>>(new object[] {});
        }

        public IServiceMethodCall<object> RemoveRole(User user, Role role)
        {
            return this.removeRoleCaller.CreateCall<object>(new object[] { user, role });
        }

        public IServiceMethodCall<object> SetMainRole(User user, Role role)
        {
            return this.setMainRoleCaller.CreateCall<object>(new object[] { user, role });
        }

        public IServiceMethodCall<object> SetPasswordForUser(User user, string passwordSha1Hash)
        {
            return this.setPasswordForUserCaller.CreateCall<object>(new object[] { user, passwordSha1Hash });
        }

        public IServiceMethodCall<object> SetPermissionForRole(Role role, Permission permission, PermissionState state)
        {
            return this.setPermissionForRoleCaller.CreateCall<object>(new object[] { role, permission, state });
        }

        public IServiceMethodCall<object> SetPermissionForUser(User user, Permission permission, PermissionState state)
        {
            return this.setPermissionForUserCaller.CreateCall<object>(new object[] { user, permission, state });
        }

        public IServiceMethodCall<object> SetPermissionsForRole(Role role, Dictionary<Permission, PermissionState> permissionsMap)
        {
            // The dictionary goes into the array as the same reference the caller passed in; this
            // method makes no copy of it.
            return this.setPermissionsForRoleCaller.CreateCall<object>(new object[] { role, permissionsMap });
        }

        public IServiceMethodCall<object> SetPermissionsForUser(User user, Dictionary<Permission, PermissionState> permissionsMap)
        {
            return this.setPermissionsForUserCaller.CreateCall<object>(new object[] { user, permissionsMap });
        }

        /// <summary>
        /// Callback overloads return nothing themselves. The public signature takes errorHandler
        /// before resultHandler, but CallAsync receives resultHandler first, so keep that swap when
        /// adding operations.
        /// </summary>
        public void AddRole(User user, Role role, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addRoleCaller.CallAsync(new object[] { user, role }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The only callback here typed Action&lt;T&gt;; the other operations have no result, so
        /// their callbacks are plain Action.
        /// </summary>
        public void ListAllPermissions(AsyncErrorHandler errorHandler, Action<List<PermissionDto>> resultHandler)
        {
            this.listAllPermissionsCaller.CallAsync(new object[] {}, resultHandler, errorHandler);
        }

        public void RemoveRole(User user, Role role, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.removeRoleCaller.CallAsync(new object[] { user, role }, resultHandler, errorHandler);
        }

        public void SetMainRole(User user, Role role, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setMainRoleCaller.CallAsync(new object[] { user, role }, resultHandler, errorHandler);
        }

        public void SetPasswordForUser(User user, string passwordSha1Hash, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setPasswordForUserCaller.CallAsync(new object[] { user, passwordSha1Hash }, resultHandler, errorHandler);
        }

        public void SetPermissionForRole(Role role, Permission permission, PermissionState state, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setPermissionForRoleCaller.CallAsync(new object[] { role, permission, state }, resultHandler, errorHandler);
        }

        public void SetPermissionForUser(User user, Permission permission, PermissionState state, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setPermissionForUserCaller.CallAsync(new object[] { user, permission, state }, resultHandler, errorHandler);
        }

        public void SetPermissionsForRole(Role role, Dictionary<Permission, PermissionState> permissionsMap, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setPermissionsForRoleCaller.CallAsync(new object[] { role, permissionsMap }, resultHandler, errorHandler);
        }

        public void SetPermissionsForUser(User user, Dictionary<Permission, PermissionState> permissionsMap, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setPermissionsForUserCaller.CallAsync(new object[] { user, permissionsMap }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task overloads pass asyncState and requestTimeout unchanged to Call. requestTimeout is
        /// null when omitted, and what a null timeout means is left to Call.
        /// </summary>
        public Task<object> AddRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.addRoleCaller.Call<object>(new object[] { user, role }, asyncState, requestTimeout);
        }

        public Task<List<PermissionDto>> ListAllPermissions(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.listAllPermissionsCaller.Call<List<PermissionDto>>(new object[] {}, asyncState, requestTimeout);
        }

        public Task<object> RemoveRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.removeRoleCaller.Call<object>(new object[] { user, role }, asyncState, requestTimeout);
        }

        public Task<object> SetMainRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setMainRoleCaller.Call<object>(new object[] { user, role }, asyncState, requestTimeout);
        }

        public Task<object> SetPasswordForUser(User user, string passwordSha1Hash, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setPasswordForUserCaller.Call<object>(new object[] { user, passwordSha1Hash }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionForRole(Role role, Permission permission, PermissionState state, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setPermissionForRoleCaller.Call<object>(new object[] { role, permission, state }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionForUser(User user, Permission permission, PermissionState state, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setPermissionForUserCaller.Call<object>(new object[] { user, permission, state }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionsForRole(Role role, Dictionary<Permission, PermissionState> permissionsMap, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setPermissionsForRoleCaller.Call<object>(new object[] { role, permissionsMap }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Like every Task overload, this differs from its CreateCall and CallAsync counterparts
        /// only in how the result is delivered, so all three must keep the same argument order.
        /// </summary>
        public Task<object> SetPermissionsForUser(User user, Dictionary<Permission, PermissionState> permissionsMap, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setPermissionsForUserCaller.Call<object>(new object[] { user, permissionsMap }, asyncState, requestTimeout);
        }
    }
}
