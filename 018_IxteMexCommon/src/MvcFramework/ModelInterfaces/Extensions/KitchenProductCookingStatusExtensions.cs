/*
 * Maps a cooking status to the status filter member of the same name, and builds a display name
 * for a status from the cooking scenario settings of a set of kitchens.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    public static class KitchenProductCookingStatusExtensions
    {
        /// <summary>
        /// Конвертит KitchenProductCookingStatus в KitchenProductStatusFilter
        /// </summary>
        public static KitchenProductStatusFilter ToKitchenProductStatusFilter(
            this KitchenProductCookingStatus kitchenProductStatus)
        {
            // Each of the nine listed statuses maps one to one; any other value, such as a cast
            // integer outside the enum, throws ArgumentOutOfRangeException carrying that value.
            switch (kitchenProductStatus)
            {
                case KitchenProductCookingStatus.Pending:
                    return KitchenProductStatusFilter.Pending;
                case KitchenProductCookingStatus.Confirmed:
                    return KitchenProductStatusFilter.Confirmed;
                case KitchenProductCookingStatus.Progress:
                    return KitchenProductStatusFilter.Progress;
                case KitchenProductCookingStatus.Done:
                    return KitchenProductStatusFilter.Done;
                case KitchenProductCookingStatus.Returned:
                    return KitchenProductStatusFilter.Returned;
                case KitchenProductCookingStatus.Transported:
                    return KitchenProductStatusFilter.Transported;
                case KitchenProductCookingStatus.Served:
                    return KitchenProductStatusFilter.Served;
                case KitchenProductCookingStatus.Retired:
                    return KitchenProductStatusFilter.Retired;
                case KitchenProductCookingStatus.Waiting:
                    return KitchenProductStatusFilter.Waiting;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(kitchenProductStatus), kitchenProductStatus, "Invalid status");
            }
        }

        public static string GetCookingStatusName(this KitchenProductCookingStatus status, IEnumerable<IRestaurantSection> kitchens)
        {
            if (kitchens == null)
                throw new System.ArgumentNullException(nameof(kitchens));
            
            // Repeated kitchens are counted once, kitchens where the status is inactive add
            // nothing, and repeated names are kept once in order of first appearance before being
            // joined with "; ". For example, if two kitchens call the status "Ready", a third
            // calls it "Done" and a fourth has it inactive, the names passed to the join are
            // "Ready" then "Done". Each kitchen must have a CookingScenario, because the code
            // reads it without a null check.
            return kitchens
                .Distinct()
                .Select(kitchen => kitchen.CookingScenario.GetStatusSettings(status))
                .Where(statusSettings => statusSettings.IsActive)
                .Select(statusSettings => statusSettings.Name)
                .Distinct()
                .Join("; ");
        }
    }
}
