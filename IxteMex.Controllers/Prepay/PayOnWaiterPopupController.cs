/*
 * Drives a popup that takes payment of a waiter's sum. It offers only payment types allowed for
 * pay-on-waiter and checks the entered sum against the model's initial sum. It then closes,
 * returning the chosen payment type and the sum. Deleting and processing items are not supported.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Localization.Resources;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers.Prepay
{
    public sealed class PayOnWaiterPopupController : PrepayPopupControllerBase
    {
        public PayOnWaiterPopupController(
            [NotNull] IPrepayModelBase model,
            [NotNull] IPopup popup,
            [NotNull] ILockedObjectsToken token) : base(model, popup, token)
        {
            // Payment types are reloaded on server changes and once now, before the payment type
            // is reset.
            SubscribeOnBatchServerEntityChange<IPaymentType>(UpdatePaymentTypes);

            UpdatePaymentTypes();
            ResetPaymentType();
        }

        protected override void DeleteItem(object sender, RoutedEventArgs e)
        {
            throw new NotSupportedException();
        }

        protected override void ProcessItem(object sender, RoutedEventArgs e)
        {
            throw new NotSupportedException();
        }

        protected override void AddPrepay()
        {
            var paymentType = Model.CurrentPaymentTypeAndCurrency?.PaymentType;

            if (paymentType == null)
            {
                MessageBox.ShowError(WaiterDebtLocalResources.PaymentTypeNotSelected);
                return;
            }

            var sum = Model.Numpad.DecimalValue;

            // A sum below InitialSum is rejected. A sum above it passes only if the type can show
            // change: with an initial sum of 100, entering 120 needs change of 20. With no
            // InitialSum, both lifted comparisons are false and any sum passes.
            if (Model.InitialSum > sum)
            {
                MessageBox.ShowError(WaiterDebtLocalResources.PaymentSumNotEnough);
                return;
            }

            if (Model.InitialSum < sum && !paymentType.CanDisplayChange)
            {
                MessageBox.ShowError(WaiterDebtLocalResources.PaymentSumTooLarge);
                return;
            }

            // The pair of payment type and sum becomes the popup's close result.
            ClosePopup(new Pair<IPaymentType, decimal>(paymentType, sum));
        }

        protected override bool IsPaymentTypeEnabled(IPaymentType paymentType)
        {
            return paymentType.IsPayOnWaiterAllowed();
        }

        protected override void SetExactSum()
        {
            // An exact sum exists only when an initial sum was given.
            if (!Model.InitialSum.HasValue)
                throw new InvalidOperationException();
            var exactSum = Model.InitialSum.Value;
            Model.Numpad.SetValue(exactSum);
        }
    }
}
