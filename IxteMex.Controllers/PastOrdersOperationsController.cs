/*
 * Looks up past orders on the server by order number, by external number or by close-time range.
 * Each public overload funnels into one private query and leaves the unused criteria null. The
 * query runs behind a progress bar and returns null when the service throws. It drops orders with
 * a VAT invoice when Italian or Polish e-invoicing is active, and removes orders whose ids are
 * already among the current closed orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers
{
    internal sealed class PastOrdersOperationsController : OperationsController, IPastOrdersOperationsController
    {
        public IReadOnlyList<PastOrder> GetPastOrders(int searchNumber)
        {
            return GetPastOrdersInternal(searchNumber, null, null, null);
        }

        public IReadOnlyList<PastOrder> GetPastOrders(DateTime minCloseTime, DateTime maxCloseTime)
        {
            return GetPastOrdersInternal(null, null, minCloseTime, maxCloseTime);
        }

        public IReadOnlyList<PastOrder> GetPastOrders(string searchExternalNumber)
        {
            return GetPastOrdersInternal(null, searchExternalNumber, null, null);
        }

        private static IReadOnlyList<PastOrder> GetPastOrdersInternal(
            int? searchNumber,
            string searchExternalNumber,
            DateTime? minCloseTime,
            DateTime? maxCloseTime)
        {
            IEnumerable<PastOrder> pastOrders;

            try
            {
                // A non-empty external number wins over the number, and its query passes true as
                // the last argument where the number query passes false. For the date overload
                // both search values are null, so the number query runs with a null number.
                pastOrders = ViewManager.ExecuteWithProgressBar(
                    () => !searchExternalNumber.IsNullOrEmpty() ?
                        Services.PastOrders.GetPastOrdersByExternalNumber(searchExternalNumber, minCloseTime, maxCloseTime, true) :
                        Services.PastOrders.GetPastOrdersByNumber(searchNumber, minCloseTime, maxCloseTime, false),
                    PastOrdersLocalResources.RetrievingPastOrdersFromServer);
            }
            catch (BrarovoServiceException)
            {
                // Callers get null, not an empty list, when the service reports a failure.
                return null;
            }

            if (Services.License.IsItalianEInvoiceActive() || Services.License.IsPolishEInvoiceActive())
            {
                pastOrders = pastOrders.Where(o => !o.HasVatInvoice);
            }

            // ToList materialises the filtered sequence once, so the returned list does not re-run
            // either filter when read.
            return pastOrders.Where(order => !ModelFactory.AllOrders.CurrentClosedOrdersContainsId(order.OrderId))
                .ToList();
        }
    }
}
