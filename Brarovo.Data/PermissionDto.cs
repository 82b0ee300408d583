using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A permission as listed by the permission service.
    /// </summary>
    [DataClass("PermissionDto")]
    public class PermissionDto
    {
    }
}
