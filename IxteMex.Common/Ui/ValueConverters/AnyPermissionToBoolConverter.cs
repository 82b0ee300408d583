using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер, возвращает true при условии наличия общих элементов в коллекциях
    /// Parameter и Value
    /// </summary>
    internal sealed class AnyPermissionToBoolConverter : PermissionsToBoolConverterBase
    {
        /// <summary>
        /// An empty checkedPermissions or an empty grantedPermissions always gives false.
        /// </summary>
        protected override bool CheckPermission(ICollection<Permission> grantedPermissions, ICollection<Permission> checkedPermissions)
        {
            var matchedItemCount = grantedPermissions.Intersect(checkedPermissions).Any();
            return matchedItemCount;
        }
    }
}
