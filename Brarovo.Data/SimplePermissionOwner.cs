using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Base of users and roles: an administrator flag and a per-permission state map.
    /// </summary>
    [DataClass("SimplePermissionOwner")]
    public abstract class SimplePermissionOwner : LocalizableNamePersistedEntity
    {
        private bool administrator;
        private Dictionary<Permission, PermissionState> permissions;

        protected SimplePermissionOwner()
        {
        }

        protected SimplePermissionOwner(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        public bool Administrator
        {
            get { return administrator; }
            set { administrator = value; }
        }

        public Dictionary<Permission, PermissionState> Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }
    }
}
