using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A permission set for a role or a user: granted, refused, or left to the roles.
    /// </summary>
    [DataClass("PermissionState")]
    public enum PermissionState
    {
        Allowed,
        Denied,
        Undefined,
    }
}
