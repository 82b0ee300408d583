using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.BOs.States;
using Brarovo.Framework.States;
using Brarovo.Framework.Utilities.Loggers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.Common.Ui.BOs;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    internal static class KitchenProductStatusExtensions
    {
        public static string GetStatusString(this KitchenProductStatus kitchenProductStatus)
        {
            // Cancelled items, items without urgency, and the
            // lateness-indication-disabled setting all give the bare cooking status; otherwise
            // urgency is appended, e.g. "Cooking_" followed by the urgency value.
            return kitchenProductStatus.CookingStatus == KitchenProductCookingStatus.Cancelled
                     || !kitchenProductStatus.UrgencyStatus.HasValue || ServiceFactory.Instance.Config.KitchenSettings.DisableLatenessIndication
                ? kitchenProductStatus.CookingStatus.ToString() 
                : kitchenProductStatus.CookingStatus + "_" + kitchenProductStatus.UrgencyStatus;
        }
    }
}
