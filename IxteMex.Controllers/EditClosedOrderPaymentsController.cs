/*
 * Lets a popup edit the payments of a closed order. On creation it resets the sum numpad and
 * copies every non-prepay payment of the order into the model as a new payment item, then routes
 * UI events to model operations. Choosing a payment type adds an item only after checks that may
 * remove conflicting non-combinable items once the user confirms. Selecting a cash item makes it
 * current, and each numpad change passes its decimal value to model.SetCurrentSum.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер изменения суммы оплат в закрытом заказе
    /// </summary>
    sealed class EditClosedOrderPaymentsController: PopupController
    {
        private readonly IEditClosedOrderPaymentsModel model;

        #region Creation and destruction
        /// <summary>
        /// Контроллер для управления моделью
        /// </summary>
        /// <param name="model">модель, управляемая этим контроллером</param>
        /// <param name="control">выводимый элемент</param>
        public EditClosedOrderPaymentsController(IEditClosedOrderPaymentsModel model, IPopup control):
            base(control)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            if (control == null)
                throw new ArgumentNullException("control");
    
            this.model = model;

            // The reset runs before the ValueChanged subscription below, so it cannot reach
            // OnNumpadChanged.
            model.SumNumpadState.Reset();

            // The existing payments are copied before the event handlers are attached, so they
            // bypass the checks in CanSetPaymentType.
            InitOrderPaymentType();

            Events.PaymentItemDelete += Events_PaymentItemDelete;
            Events.PaymentItemSelect += Events_PaymentItemSelect;
            Events.PaymentTypeSelected += Events_PaymentTypeSelected;
            Events.ExactSum += Events_ExactSum;
            model.SumNumpadState.ValueChanged += OnNumpadChanged;
        }
        #endregion

        #region Events handlers
        private void Events_PaymentTypeSelected(object sender, ModelEventArgs<PaymentTypeAndCurrency> modelEventArgs)
        {
            if (!CanSetPaymentType(modelEventArgs.Model.PaymentType))
                return;

            // The new item gets no guest id, unlike the copies made in InitOrderPaymentType, which
            // keep the original GuestId.
            model.AddPaymentItem(modelEventArgs.Model.PaymentType.GetPaymentItem(null));
        }

        private bool CanSetPaymentType(IPaymentType paymentType)
        {
            // Only positive, non-discount, non-credit items count as tender that a new type can
            // conflict with.
            var items = model.PaymentItems.Where(p => !p.Type.IsDiscount() && p.Kind != PaymentKind.Credit && p.Sum > 0).ToArray();
            // An item is replaceable when it is not bonus, differs in type, and either side is
            // non-combinable. For example, existing cash 500 (combinable) and a new non-combinable
            // card type make the cash item replaceable.
            var replaceableItems =
                items.Where(item => item.Kind.NotIn(PaymentKind.Bonus, PaymentKind.Credit) && item.Type != paymentType && (item.Sum > 0) && (!item.Type.Combinable || !paymentType.Combinable)).ToList();

            // This rule looks at all payment items, including ones with zero sums.
            if (paymentType.IsCategorisedPaymentAsDiscount() && model.PaymentItems.Any(item => item.Type.IsCategorisedPaymentAsDiscount()))
            {
                ViewManager.MessageBox.ShowError(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
                return false;
            }

            if (replaceableItems.Any())
            {
                // With any external terminal payment among the tender items, the conflict is
                // refused outright rather than resolved by removal.
                if (items.Any(p => p.Kind == PaymentKind.ExternalTerminal))
                {
                    ViewManager.MessageBox.ShowError(string.Format(PaymentPageLocalResources.UnableToAddPaymentToOrderWithAutomaticPayments, paymentType.Name));
                    return false;
                }

                // A combinable new type means the conflict comes from the existing items being
                // non-combinable, so the message differs.
                if (!ViewManager.MessageBox.ShowYesNo(paymentType.Combinable ? PaymentPageLocalResources.UnableToAddPaymentTypeToNotCombinableType : PaymentPageLocalResources.UnableToAddNotCombinablePaymentType, CommonUILocalResources.Warning))
                    return false;
                // Conflicting items are removed with false, unlike a user delete, which passes
                // true; the new item is added only after this.
                replaceableItems.ForEach(i => model.RemovePaymentItemModel(i, false));
            }
            return true;
        }

        private void Events_PaymentItemSelect(object sender, ModelEventArgs<IPaymentItemBaseModel> modelEventArgs)
        {
            var paymentModel = modelEventArgs.Model as IPaymentItemModel;
            if (paymentModel == null)
                return;

            // Only cash items can become current here; selecting any other kind keeps the previous
            // current item.
            if (paymentModel.Kind != PaymentKind.Cash)
                return;
            
            model.CurrentPaymentItem = paymentModel;
        }

        private void Events_ExactSum(object sender, EventArgs eventArgs)
        {
            model.SetExactSum();
        }

        private void Events_PaymentItemDelete(object sender, ModelEventArgs<IPaymentItemBaseModel> e)
        {
            if (e.Model == null || !e.Model.AllowDelete)
                return;

            switch (e.Model)
            {
                case IPaymentItemModel paymentItem:
                    model.RemovePaymentItemModel(paymentItem, true);
                    break;
                // Bonus items pass the AllowDelete check but are left in place; any other item
                // type throws.
                case IBonusItemModel _:
                    break;
                default:
                    throw new ArgumentException(string.Format("Item with type {0} not supported", e.Model.GetType()));
            }
        }
        #endregion

        #region Helper methods
        private void InitOrderPaymentType()
        {
            if (Disposed)
                return;

            var oldOrderPayments = model.Order.Payments.ToList();
            if (oldOrderPayments.Count == 0)
                return;

            // Prepay payments are skipped; every other payment is recreated with its guest id and
            // sum.
            foreach (var oldPayment in oldOrderPayments.Where(x => !x.Prepay))
            {
                IPaymentItem newPayment = oldPayment.Type.GetPaymentItem(oldPayment.GuestId);
                newPayment.Sum = oldPayment.Sum;
                model.AddPaymentItem(newPayment);
            }
        }

        private void OnNumpadChanged(object sender, EventArgs args)
        {
            model.SetCurrentSum(model.SumNumpadState.DecimalValue);
        }
        #endregion

        protected override void DisposeCore()
        {
            base.DisposeCore();
            // Only the numpad handler is detached here, after base disposal.
            model.SumNumpadState.ValueChanged -= OnNumpadChanged;
        }
    }
}
