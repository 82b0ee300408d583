/*
 * Wraps the remote PermissionService operations: adding, removing and choosing a user's main role,
 * setting a user's password hash, setting permission states for users or roles, and listing all
 * permissions. The constructor builds one RemoteMethodCaller per operation and registers its
 * argument names and types in order. Every public method packs its parameters into an object array
 * in that same order and hands it to the matching caller. Each operation has three forms:
 * CreateCall returning an IServiceMethodCall, CallAsync taking result and error callbacks, and
 * Call returning a Task with state and an optional timeout.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using Brarovo.Framework.Common.ObjectTreeParsing;
using Brarovo.Framework.Common.ObjectTreeDumping;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.SerializationStreams;
using Brarovo.Framework.Common.XmlSerialization.DeserializationStreams;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.ReplicationConfigurator;
using Brarovo.Framework.Common.DataAccess.Interceptors;
using System.Threading.Tasks;



namespace Brarovo.Data.V3
{
    internal class PermissionService : IPermissionService
    {
        /// <summary>
        /// One caller per remote operation, all created in the constructor and never replaced, so
        /// the three overloads of an operation share the same caller and its argument list.
        /// </summary>
        private readonly RemoteMethodCaller addRoleCaller;
        private readonly RemoteMethodCaller listAllPermissionsCaller;
        private readonly RemoteMethodCaller removeRoleCaller;
        private readonly RemoteMethodCaller setMainRoleCaller;
        private readonly RemoteMethodCaller setPasswordForUserCaller;
        private readonly RemoteMethodCaller setPermissionForRoleCaller;
        private readonly RemoteMethodCaller setPermissionForUserCaller;
        private readonly RemoteMethodCaller setPermissionsForRoleCaller;
        private readonly RemoteMethodCaller setPermissionsForUserCaller;

        /// <summary>
        /// Every caller uses the same service name, so only the second string picks the remote
        /// method. Renaming a method string here changes which remote operation all three overloads
        /// of that operation reach.
        /// </summary>
        internal PermissionService()
        {
            addRoleCaller = new RemoteMethodCaller("PermissionService", "addRole");
            // The AddArg order fixes each argument's position. AddRole passes { user, role }, so
            // swapping these two lines would pair the user value with the name "role" unless every
            // array is reordered to match.
            addRoleCaller.AddArg("user", typeof(User));
            addRoleCaller.AddArg("role", typeof(Role));
            // No AddArg calls follow, so this operation takes zero arguments, and its overloads
            // pass an empty array to match.
            listAllPermissionsCaller = new RemoteMethodCaller("PermissionService", "listAllPermissions");
            removeRoleCaller = new RemoteMethodCaller("PermissionService", "removeRole");
            removeRoleCaller.AddArg("user", typeof(User));
            removeRoleCaller.AddArg("role", typeof(Role));
            setMainRoleCaller = new RemoteMethodCaller("PermissionService", "setMainRole");
            setMainRoleCaller.AddArg("user", typeof(User));
            setMainRoleCaller.AddArg("role", typeof(Role));
            setPasswordForUserCaller = new RemoteMethodCaller("PermissionService", "setPasswordForUser");
            setPasswordForUserCaller.AddArg("user", typeof(User));
            // Registered as a plain string. The value passed to SetPasswordForUser is forwarded
            // unchanged, with no hashing or checks on this side.
            setPasswordForUserCaller.AddArg("passwordSha1Hash", typeof(string));
            setPermissionForRoleCaller = new RemoteMethodCaller("PermissionService", "setPermissionForRole");
            setPermissionForRoleCaller.AddArg("role", typeof(Role));
            setPermissionForRoleCaller.AddArg("permission", typeof(Permission));
            // PermissionState is an enum-like value type here, so at call time it is boxed into
            // the object array in the third position, after role and permission.
            setPermissionForRoleCaller.AddArg("state", typeof(PermissionState));
            setPermissionForUserCaller = new RemoteMethodCaller("PermissionService", "setPermissionForUser");
            setPermissionForUserCaller.AddArg("user", typeof(User));
            setPermissionForUserCaller.AddArg("permission", typeof(Permission));
            setPermissionForUserCaller.AddArg("state", typeof(PermissionState));
            setPermissionsForRoleCaller = new RemoteMethodCaller("PermissionService", "setPermissionsForRole");
            setPermissionsForRoleCaller.AddArg("role", typeof(Role));
            // The full generic dictionary type is registered, so the bulk setters send a whole map
            // of permission to state in one call rather than one call per permission.
            setPermissionsForRoleCaller.AddArg("permissionsMap", typeof(System.Collections.Generic.Dictionary<Permission,PermissionState>));
            setPermissionsForUserCaller = new RemoteMethodCaller("PermissionService", "setPermissionsForUser");
            setPermissionsForUserCaller.AddArg("user", typeof(User));
            setPermissionsForUserCaller.AddArg("permissionsMap", typeof(System.Collections.Generic.Dictionary<Permission,PermissionState>));
        }

        /// <summary>
        /// Builds an IServiceMethodCall from the packed arguments. Operations with no result are
        /// typed as object, so the caller needs no separate no-result path for this form.
        /// </summary>
        public IServiceMethodCall<object> AddRole(User user, Role role)
        {
            return addRoleCaller.CreateCall<object>(new object[] { user, role });
        }

        public IServiceMethodCall<System.Collections.Generic.List<PermissionDto>> ListAllPermissions()
        {
            // An empty array matches the zero arguments registered for listAllPermissions. The
            // result type List<PermissionDto> is given explicitly so the caller knows what to
            // produce.
            return listAllPermissionsCaller.CreateCall<System.Collections.Generic.List<PermissionDto>>(new object[] {  });
        }

        public IServiceMethodCall<object> RemoveRole(User user, Role role)
        {
            return removeRoleCaller.CreateCall<object>(new object[] { user, role });
        }

        public IServiceMethodCall<object> SetMainRole(User user, Role role)
        {
            return setMainRoleCaller.CreateCall<object>(new object[] { user, role });
        }

        public IServiceMethodCall<object> SetPasswordForUser(User user, string passwordSha1Hash)
        {
            return setPasswordForUserCaller.CreateCall<object>(new object[] { user, passwordSha1Hash });
        }

        public IServiceMethodCall<object> SetPermissionForRole(Role role, Permission permission, PermissionState state)
        {
            return setPermissionForRoleCaller.CreateCall<object>(new object[] { role, permission, state });
        }

        public IServiceMethodCall<object> SetPermissionForUser(User user, Permission permission, PermissionState state)
        {
            return setPermissionForUserCaller.CreateCall<object>(new object[] { user, permission, state });
        }

        public IServiceMethodCall<object> SetPermissionsForRole(Role role, System.Collections.Generic.Dictionary<Permission,PermissionState> permissionsMap)
        {
            return setPermissionsForRoleCaller.CreateCall<object>(new object[] { role, permissionsMap });
        }

        public IServiceMethodCall<object> SetPermissionsForUser(User user, System.Collections.Generic.Dictionary<Permission,PermissionState> permissionsMap)
        {
            return setPermissionsForUserCaller.CreateCall<object>(new object[] { user, permissionsMap });
        }

        /// <summary>
        /// The parameters arrive as errorHandler then resultHandler, but CallAsync takes them in
        /// the opposite order, resultHandler then errorHandler. Keep that swap when adding
        /// overloads, or the handlers will be crossed.
        /// </summary>
        public void AddRole(User user, Role role, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            addRoleCaller.CallAsync(new object[] { user, role }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Uses the generic CallAsync because this operation has a result, and the handler receives
        /// the List&lt;PermissionDto&gt;. The no-result operations use the non-generic form with a
        /// plain System.Action.
        /// </summary>
        public void ListAllPermissions(AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<PermissionDto>> resultHandler)
        {
            listAllPermissionsCaller.CallAsync<System.Collections.Generic.List<PermissionDto>>(new object[] {  }, resultHandler, errorHandler);
        }

        public void RemoveRole(User user, Role role, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            removeRoleCaller.CallAsync(new object[] { user, role }, resultHandler, errorHandler);
        }

        public void SetMainRole(User user, Role role, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            setMainRoleCaller.CallAsync(new object[] { user, role }, resultHandler, errorHandler);
        }

        public void SetPasswordForUser(User user, string passwordSha1Hash, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // The password hash string goes into the second slot, matching the passwordSha1Hash
            // registration in the constructor.
            setPasswordForUserCaller.CallAsync(new object[] { user, passwordSha1Hash }, resultHandler, errorHandler);
        }

        public void SetPermissionForRole(Role role, Permission permission, PermissionState state, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            setPermissionForRoleCaller.CallAsync(new object[] { role, permission, state }, resultHandler, errorHandler);
        }

        public void SetPermissionForUser(User user, Permission permission, PermissionState state, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            setPermissionForUserCaller.CallAsync(new object[] { user, permission, state }, resultHandler, errorHandler);
        }

        public void SetPermissionsForRole(Role role, System.Collections.Generic.Dictionary<Permission,PermissionState> permissionsMap, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            setPermissionsForRoleCaller.CallAsync(new object[] { role, permissionsMap }, resultHandler, errorHandler);
        }

        public void SetPermissionsForUser(User user, System.Collections.Generic.Dictionary<Permission,PermissionState> permissionsMap, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            setPermissionsForUserCaller.CallAsync(new object[] { user, permissionsMap }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form. asyncState and requestTimeout are passed straight to Call. When the caller
        /// omits requestTimeout, null is forwarded and whatever default Call applies takes effect.
        /// </summary>
        public Task<object> AddRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null)
        {
            return addRoleCaller.Call<object>(new object[] { user, role }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Same empty argument array as the other ListAllPermissions forms, now with the result
        /// delivered through the Task.
        /// </summary>
        public Task<System.Collections.Generic.List<PermissionDto>> ListAllPermissions(object asyncState,  TimeSpan? requestTimeout = null)
        {
            return listAllPermissionsCaller.Call<System.Collections.Generic.List<PermissionDto>>(new object[] {  }, asyncState, requestTimeout);
        }

        public Task<object> RemoveRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null)
        {
            return removeRoleCaller.Call<object>(new object[] { user, role }, asyncState, requestTimeout);
        }

        public Task<object> SetMainRole(User user, Role role, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setMainRoleCaller.Call<object>(new object[] { user, role }, asyncState, requestTimeout);
        }

        public Task<object> SetPasswordForUser(User user, string passwordSha1Hash, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setPasswordForUserCaller.Call<object>(new object[] { user, passwordSha1Hash }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionForRole(Role role, Permission permission, PermissionState state, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The array order { role, permission, state } must match the three AddArg lines for
            // setPermissionForRole. A new parameter must be added there and in all three overloads
            // together.
            return setPermissionForRoleCaller.Call<object>(new object[] { role, permission, state }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionForUser(User user, Permission permission, PermissionState state, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setPermissionForUserCaller.Call<object>(new object[] { user, permission, state }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionsForRole(Role role, System.Collections.Generic.Dictionary<Permission,PermissionState> permissionsMap, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setPermissionsForRoleCaller.Call<object>(new object[] { role, permissionsMap }, asyncState, requestTimeout);
        }

        public Task<object> SetPermissionsForUser(User user, System.Collections.Generic.Dictionary<Permission,PermissionState> permissionsMap, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Last of the Task forms. Like every other no-result operation it returns
            // Task<object>, so callers await completion and ignore the value.
            return setPermissionsForUserCaller.Call<object>(new object[] { user, permissionsMap }, asyncState, requestTimeout);
        }

    }
}
