/*
 * Deletes a requested number of scanned marks from an order item product through the order
 * operations controller, then removes the matching marks from any pending dish entry the deletion
 * returns.
 */
using System;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
    {
        private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
        {
            private bool TryDeleteMultipleProductMarks(IOrderItemProductModel product, int marksToDelete)
            {
                // With no multi-quantity mark support or no scanned codes, nothing is deleted and
                // the call counts as success.
                if (!product.Dish.SupportsMultiQtyMarks() || product.ScannedCodesCount == 0)
                    return true;

                var markDeletionResult =
                    OrderOperationsController.DeleteProductMark(Order, product, product.Id, false, false, marksToDelete);

                if (markDeletionResult.Success && markDeletionResult.PendingDishEntry != null)
                {
                    // Without specific codes, every mark on the pending entry is removed.
                    if (markDeletionResult.PendingMarkCodes != null)
                        markDeletionResult.PendingDishEntry.DeleteMarksByCodes(markDeletionResult.PendingMarkCodes);
                    else
                        markDeletionResult.PendingDishEntry.DeleteAllMarks();
                }
                return markDeletionResult.Success;
            }
        }
    }
}
