/*
 * Rebuilds the prepayment list from the order after the base update: it gathers qualifying
 * payments and visible prepays, stores them as the shown items, and can zero the numpad.
 */
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using System.Linq;

namespace IxteMex.Model.Prepay
{
    internal sealed class PrepayModel : PrepayModelBase, IPrepayModel
    {
        #region Constructors

        public PrepayModel(IBaseOrderBuilder order, bool showGuestPrepays) : base(order, showGuestPrepays) { }

        #endregion

        #region Overrides of PrepayModelBase
        /// <summary>
        /// Обновить список оплат/предоплат.
        /// </summary>
        /// <param name="resetCurrentSum">Сбросить ли сумму?</param>
        public override void Update(bool resetCurrentSum = true)
        {
            base.Update(resetCurrentSum);

            // A payment is kept only if its status is Processed or
            // IsExternalNonProcessedInternally returns true for it.
            var paymentItems =
                Order.GetPaymentItems()
                    .Where(p => p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Processed)
                    .Select(item => PrepayItemModel.Create(item));

            // Prepays tied to a guest (non-null GuestId) are shown only when ShowGuestPrepays is
            // set, and each item is built with its own cash register.
            var prepayItems =
                Order.GetPrepayItems()
                    .Where(item => item.IsVisibleInPrepayments() && (ShowGuestPrepays || item.GuestId == null))
                    .Select(item => PrepayItemModel.Create(item, item.CashRegister));

            // In the combined sequence, payments come before prepays.
            ItemsInternal.Set(paymentItems.Concat(prepayItems));

            // Обнуляем введенную сумму, если просят.
            if (resetCurrentSum)
            {
                Numpad.SetValue(decimal.Zero);
            }
        }

        #endregion
    }
}
