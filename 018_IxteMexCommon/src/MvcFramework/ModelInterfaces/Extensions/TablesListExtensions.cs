using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    public static class TablesListExtensions
    {
        public static string ToDebugStringSafe(this IEnumerable<ITableModel> tables)
        {
            if (tables == null)
                return "<none>";
            // Every table must also implement IWithId<Guid>, or this cast throws.
            return String.Join(", ", tables.Select(x => $"(#{x.Number} ({((IWithId<Guid>)x).Id}))"));
        }
    }
}
