using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер, возвращает true при условии, что коллекция
    /// Parameter является подмножеством Value
    /// </summary>
    internal sealed class AllPermissionsToBoolConverter : PermissionsToBoolConverterBase
    {
        /// <summary>
        /// Intersect removes duplicates, so the count compares correctly only when
        /// checkedPermissions has no repeats. With checked {A, A} and granted {A}, the intersection
        /// count is 1 against 2, and the result is false. An empty checked set always gives true.
        /// </summary>
        protected override bool CheckPermission(ICollection<Permission> grantedPermissions, ICollection<Permission> checkedPermissions)
        {
            var matchedItemCount = grantedPermissions.Intersect(checkedPermissions).Count();
            return matchedItemCount == checkedPermissions.Count;
        }
    }
}
