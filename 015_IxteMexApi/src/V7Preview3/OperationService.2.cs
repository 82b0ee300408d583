/*
 * Marks kitchen order items as ready through a KitchenOrderTransferrer. For each item it reports
 * whether the caller's copy was at least as new as the revision the kitchen returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.ObjectModel;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview3.CustomerDisplay;
using IxteMex.Api.V7Preview3.Data;
using IxteMex.Api.V7Preview3.Delivery;
using IxteMex.Api.V7Preview3.Device;
using IxteMex.Api.V7Preview3.Extensions;
using ViewManager = IxteMex.Api.UI.ViewManager;
using TerminalAccountsListTerminal = IxteMex.Api.V7Preview3.Crm.TerminalAccountsListTerminal;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Common.Crm;
using Brarovo.Common;
using IxteMex.Api.Data.Kitchen.Orders;
using Brarovo.CashServer.Services.Kitchen;

namespace IxteMex.Api.V7Preview3
{
    /// <summary>
    /// Operation service.
    /// </summary>
    internal sealed partial class OperationService : DisconnectableMarshalByRefObject, IOperationService
    {
        /// <summary>
        /// Asynchronously changes the status of dish to ready.
        /// </summary>
        /// <param name="updatedItems">item ids to be marked as ready</param>
        /// <returns>A <see cref="System.Threading.Tasks.Task"/> that represents
        /// the asynchronous operation.</returns>
        public Task<IEnumerable<bool>> MarkKitchenItemsAsReady(IEnumerable<IKitchenOrderItem> updatedItems)
        {
            if (updatedItems == null)
            {
                throw new ArgumentNullException(nameof(updatedItems));
            }

            var transferrer = new KitchenOrderTransferrer();
            
            // The continuation joins items to results on BaseOrderItemId and ItemId and yields
            // true when the item's Revision is at least the result's, so 3 against 3 is true and 3
            // against 4 is false. Items with no matching result are left out. A faulted transfer
            // makes t.Result throw, which faults the returned task. The join is lazy, so
            // updatedItems is enumerated again when the caller reads the result.
            return transferrer.MarkKitchenItemsAsReady(updatedItems).ContinueWith(t=> updatedItems
                .Join(t.Result,
                item => item.BaseOrderItemId,
                r => r.ItemId,
                (item, r) => item.Revision >= r.Revision));

        }
    }
}
