/*
 * Builds the prepayment list shown for an order, after the base update has run. Payments that are
 * external and not processed internally, or preprinted, get no cash register; visible prepay items
 * carry their own register. Each call replaces the whole list, and the numpad is cleared unless
 * the caller keeps the current sum.
 */
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Library;
using Brarovo.Data;
using Brarovo.Framework.Localization;
using IxteMex.Common;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.Utils;

namespace IxteMex.Model {
    internal sealed class PrepayModel : PrepayModelBase, IPrepayModel {
        public PrepayModel(IBaseOrderBuilder order) : base(order) {
        }

        public override void Update(bool resetCurrentSum = true) {
            base.Update(resetCurrentSum);

            var externalPaymentItems = Order.GetPaymentItems()
                .Where(p => p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Preprinted)
                .Select(item => PrepayItemModel.Create(item, null));

            var paymentItems = Order.GetPrepayItems()
                .Where(item => item.IsVisibleInPrepayments())
                .Select(item => PrepayItemModel.Create(item, item.CashRegister));

            // Concat keeps source order, so external payments always come before the order's own
            // prepay items.
            ItemsInternal.Set(externalPaymentItems.Concat(paymentItems));
            if (resetCurrentSum) {
                Numpad.SetValue(decimal.Zero);
            }
        }
    }
}
