using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Controllers.Kitchen
{
    internal sealed partial class KitchenStatusOperationsController
    {
        /// <summary>
        /// Whether moving the item to <paramref name="newStatus"/> prints a cooking-complete cheque:
        /// as the kitchen service does, only a forward move prints, once for each active status of
        /// the item's cooking scenario passed on the way whose settings ask for the cheque.
        /// </summary>
        private static bool IsNeedPrintingCheque(IKitchenOrderItemModel orderItemModel, ProductProcessingStatus newStatus)
        {
            var item = orderItemModel.KitchenOrderItem;
            var scenario = item.Kitchen.CookingScenario;
            var oldCookingStatus = orderItemModel.ProcessingStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime);
            var newCookingStatus = newStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime);
            return oldCookingStatus < newCookingStatus
                && scenario.GetActiveStatusesBetween(oldCookingStatus, newCookingStatus).Any(scenario.NeedPrintCookingCompleteCheque);
        }
    }
}
