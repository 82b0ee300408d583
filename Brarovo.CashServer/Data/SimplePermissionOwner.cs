/*
 * Base for server entities that carry an administrator flag and a permission-to-state map, both
 * filled from the Brarovo.Data form. Denied reports a permission as refused only for
 * non-administrators whose map marks it Denied.
 */
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    public abstract class SimplePermissionOwner : ServerEntity
    {
        bool isAdmin;

        private static readonly Dictionary<Permission, PermissionState> EmptyPermissions =
           new Dictionary<Permission, PermissionState>();
        /// <summary>
        /// Every new instance shares this one static empty dictionary until the setter or
        /// ReadSimplePermissionOwnerFields replaces it. Adding entries to it would change all
        /// instances still using the default.
        /// </summary>
        private Dictionary<Permission, PermissionState> permissions = EmptyPermissions;

        protected bool IsAdmin
        {
            get { return isAdmin; }
            set { isAdmin = value; }
        }

        public Dictionary<Permission, PermissionState> Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        protected bool CheckState(Permission permission, PermissionState state)
        {
            // A null map, or a key that is not present, counts as not being in the given state.
            return Permissions != null && Permissions.ContainsKey(permission) && Permissions[permission] == state;
        }

        public bool Denied(Permission permission)
        {
            return !isAdmin && CheckState(permission, PermissionState.Denied);
        }

        protected void ReadSimplePermissionOwnerFields(Brarovo.Data.SimplePermissionOwner source)
        {
            ReadPersistedEntityFields(source);
            isAdmin = source.Administrator;
            permissions = source.Permissions;
        }
    }
}
