/*
 * Exception that carries the Permission a user lacked, with its code and localized name built into
 * the message.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Data;

namespace Brarovo.Common.Exceptions
{
    [Serializable]
    public sealed class PermissionViolationException : Exception
    {
        public PermissionViolationException(Permission permissionViolated) :
            base($"User is violating permission {permissionViolated.Code}: {permissionViolated.GetLocalName()}")
        {
            PermissionViolated = permissionViolated;
        }

        public Permission PermissionViolated { get; }
    }
}
