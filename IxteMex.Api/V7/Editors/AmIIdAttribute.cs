using System;

namespace IxteMex.Api.V7.Editors
{
    /// <summary>
    /// Marks an edit-session parameter that names a user: the user must hold the given permission
    /// in the given security context (a waiter, an operator, a counteragent).
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class AmIIdAttribute : Attribute
    {
        public AmIIdAttribute(SecurityContextName contextName, SecurityPermissionType permissionType)
        {
            ContextName = contextName;
            PermissionType = permissionType;
        }

        public SecurityContextName ContextName { get; }

        public SecurityPermissionType PermissionType { get; }
    }

    /// <summary>The security context a user is checked in.</summary>
    internal enum SecurityContextName
    {
        Application,
    }

    /// <summary>What the marked user must be allowed to be.</summary>
    internal enum SecurityPermissionType
    {
        CanBeWaiter,
        CanBeOperator,
        CanBeCounteragent,
    }
}
