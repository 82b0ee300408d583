/*
 * Edits an open price and comment in a popup, driven only by shared events. The constructor
 * subscribes three handlers. Cancel unsubscribes them and closes with no result. OK checks the
 * entered value against a minimum and an upper money limit; a failed check leaves the popup open
 * and still subscribed. On success, OK closes with the signed price and the trimmed comment.
 * Delete only clears the comment.
 */
using System;
using log4net;
using Brarovo.Framework.Wpf;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common;
using Events = IxteMex.Common.Ui.MvcFramework.Events;
using Interactions = IxteMex.Common.Ui.MvcFramework.Interactions;

namespace IxteMex.Controllers
{
    internal sealed class OrderItemProductOpenPriceEditController : PopupController
    {
        #region Fields

        /// <summary>
        /// Source of the numpad state, the purchase flag and the comment that OK reads.
        /// </summary>
        private readonly IOrderItemProductOpenPriceEditModel model;

        #endregion // Fields

        #region Creating and destroying

        public OrderItemProductOpenPriceEditController(IOrderItemProductOpenPriceEditModel productOpenPriceEditModel,
                                                       IPopup control)
            : base(control)
        {
            if (productOpenPriceEditModel == null)
            {
                throw new ArgumentNullException("productOpenPriceEditModel");
            }

            model = productOpenPriceEditModel;

            // Handlers are attached to shared events until this controller closes the popup; the
            // popup reacts only through them.
            Events.ProductOpenPriceEditCancel += Events_ProductOpenPriceEditCancel;
            Events.ProductOpenPriceEditOk += Events_ProductOpenPriceEditOk;
            Events.ProductCommentEditDelete += Events_OnProductCommentEditDelete;
        }

        #endregion // Creating and destroying

        #region Event handlers

        private void DetachEvents()
        {
            Events.ProductOpenPriceEditCancel -= Events_ProductOpenPriceEditCancel;
            Events.ProductOpenPriceEditOk -= Events_ProductOpenPriceEditOk;
            Events.ProductCommentEditDelete -= Events_OnProductCommentEditDelete;
        }

        private void Events_ProductOpenPriceEditCancel(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            DetachEvents();
            ClosePopup();
        }

        private void Events_ProductOpenPriceEditOk(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // The sign is set before validation, so a purchase entry of 12.50 yields -12.50. The
            // checks below still test the unsigned entered value.
            var result = model.IsForPurchase ? -model.PriceNumpadState.DecimalValue : model.PriceNumpadState.DecimalValue;

            // A failed check returns before DetachEvents, so the handlers stay attached and the
            // user can correct the value.
            if (model.PriceNumpadState.DecimalValue < model.PriceNumpadState.MinValue)
            {
                ViewManager.MessageBox.ShowError(
                    string.Format(
                        CommonUILocalResources.CannotSetMinOpenPriceFormat,
                        model.PriceNumpadState.DecimalValue,
                        model.PriceNumpadState.MinValue),
                    null);
                return;
            }

            // The bound is inclusive: a value equal to MaxServerMoneyValue is rejected, not just
            // larger ones.
            if (model.PriceNumpadState.DecimalValue >= CoreConstants.MaxServerMoneyValue)
            {
                Log.Warn($"Open price edit blocked: entered value {model.PriceNumpadState.DecimalValue} exceeds MaxServerMoneyValue {CoreConstants.MaxServerMoneyValue}.");
                MessageBox.ShowInfo(string.Format(CommonUILocalResources.ValueExceedsAllowedLimits, CurrencyHelper.MoneyToString(model.PriceNumpadState.DecimalValue)));
                return;
            }

            // Unsubscribing before closing keeps later shared events from reaching this controller
            // after its popup is gone.
            DetachEvents();
            // The result pairs the signed price with the comment after surrounding whitespace is
            // removed.
            ClosePopup(new Pair<decimal, string>(result, model.Comment.Trim()));
        }

        private void Events_OnProductCommentEditDelete(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {            
            // Only the comment is cleared; the popup stays open and the price is untouched.
            model.Comment = String.Empty;            
        }

        #endregion // Event handlers
    }
}
