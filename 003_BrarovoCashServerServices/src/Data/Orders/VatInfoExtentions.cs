/*
 * Null-tolerant helpers over VatData that substitute zero percent, an empty tax id, or a new
 * zero-percent VatData when data is missing.
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.CommonLogging;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public static class VatInfoExtentions
    {
        public static decimal GetValueOrDefault(this VatData vatInfo, decimal defaultValue = 0m)
        {
            return vatInfo?.VatPercent ?? defaultValue;
        }

        public static string TaxIdOrDefault(this VatData vatInfo, ICashRegister cashRegister)
        {
            // A mapping for a different cash register counts as missing, so its tax id is never
            // returned.
            if (vatInfo?.Mapping == null || cashRegister == null || vatInfo.Mapping.CashRegisterId != cashRegister.Id)
            {
                return string.Empty;
            }

            return vatInfo.Mapping.TaxId;
        }

        public static VatData GetOrDefault(this VatData vatData)
        {
            return vatData ?? new VatData(null, 0m, false);
        }
    }
}
