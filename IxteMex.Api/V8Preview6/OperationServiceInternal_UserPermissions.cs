/*
 * Checks permission codes with exact string matching, so case matters and a null list throws.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace IxteMex.Api.V8Preview6
{
    partial class OperationServiceInternal
    {
        private static bool HasPermissionCode(Permission permission, IEnumerable<string> permissionCodes)
        {
            return permissionCodes.Contains(permission.Code);
        }
    }
}
