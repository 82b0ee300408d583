/*
 * Base for prepayment popup controllers. The constructor subscribes view events to handlers and
 * copies the current or fixed currency rates into the model. Choosing a payment type is validated
 * and then goes to SetCurrentPaymentType, which updates the model, the view and the numpad, and
 * can prefill the numpad through SetExactSum. Building a prepayment goes through
 * CreatePaymentItem: it checks discounts, creates the item, sets its sums and checks product
 * categories. It then calls TryToInitPaymentItem, which caps the sum, picks a taxation system and
 * runs type-specific initialization before processing. Model.CurrencyRates is the one rate table
 * used for every conversion here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.TableLayout;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.UI;
using Brarovo.Framework.Wpf.UI;
using IxteMex.Api.UI;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using System.Windows;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

namespace IxteMex.Controllers.Prepay
{
    /// <summary>
    /// Subclasses must supply the deleting, processing and adding of prepay items. Any subclass
    /// that reaches GetPaymentTypes must also override IsPaymentTypeEnabled, because the base
    /// version throws.
    /// </summary>
    public abstract class PrepayPopupControllerBase : PopupControllerWithLocks
    {
        /// <summary>
        /// Shared state for every handler: the order, the numpad, the allowed payment types, the
        /// current selection, the sums and the currency rates.
        /// </summary>
        protected readonly IPrepayModelBase Model;

        protected abstract void DeleteItem(object sender, RoutedEventArgs e);

        protected abstract void ProcessItem(object sender, RoutedEventArgs e);

        protected abstract void AddPrepay();

        /// <summary>
        /// The base constructor receives popup before the null checks below run, so those checks
        /// guard only this class's own use of the arguments.
        /// </summary>
        protected PrepayPopupControllerBase(IPrepayModelBase model, IPopup popup,
            Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token) : base(popup, token)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }

            Model = model;

            // These subscriptions are made once, in the constructor, so each handler can fire for
            // as long as the Events source keeps them.
            Events.AddPrepayClick += AddPrepay;
            Events.DeletePrepayClick += DeleteItem;
            Events.ProcessItemClick += ProcessItem;
            Events.ClosePrepayPopup += ClosePrepayPopup;
            Events.PrepayPaymentTypeSelected += Events_PrepayPaymentTypeSelected;
            // The exact-sum button ignores its event arguments and only refills the numpad from
            // the current model state.
            Events.SetExactPrepayClick += (s, e) => SetExactSum();


            Model.ShouldPrintCheque = false;
            // Copying the rates into a new dictionary gives the popup one fixed set of rates for
            // all later conversions. A currency missing from it makes the indexer lookups below
            // throw KeyNotFoundException.
            Model.CurrencyRates = new Dictionary<IAdditionalCurrency, decimal>(Services.CurrencyRates.GetCurrentOrFixedCurrencyRates(model.Order));

        }

        /// <summary>
        /// Puts the largest sensible amount on the numpad. Without a current payment type this is
        /// InitialSum. Otherwise it is the smaller of InitialSum and the sum of items that can be
        /// paid with that type. For example, with InitialSum 100 and compatible items worth 70, the
        /// numpad shows 70.
        /// </summary>
        protected virtual void SetExactSum()
        {
            // InitialSum is required here; SetCurrentPaymentType checks it before calling, so
            // automatic prefilling never reaches this throw.
            if(Model.InitialSum == null) {
                throw new InvalidOperationException();
            }
            var maxSum = Model.InitialSum.Value;
            var paymentType = Model.CurrentPaymentTypeAndCurrency?.PaymentType;
            if (paymentType != null) {
                var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(Model.Order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(Model.Order, prices).ToList();
                var taxes = Services.PriceList.CalculateOrGetFixedTaxInfos(Model.Order, prices, discounts);

                //Subtract sum of items that don't combine with current paymentType
                decimal itemsSumCompatibleWithPayment = Services.Payment.GetItemsSumCompatibleWithPayment(paymentType, discounts.ToArray(), Model.Order, prices, taxes);
                
                // The compatible-items sum is in base currency, while InitialSum and the numpad
                // are compared in the selected currency. The sum is therefore converted first when
                // an additional currency is chosen.
                if (Model.CurrentPaymentTypeAndCurrency.AdditionalCurrency != null) {
                    itemsSumCompatibleWithPayment = CurrencyHelper.GetSumInAdditionalCurrency(Model.CurrentPaymentTypeAndCurrency.AdditionalCurrency.ConvertTo(), Model.CurrencyRates[Model.CurrentPaymentTypeAndCurrency.AdditionalCurrency], itemsSumCompatibleWithPayment);
                }

                maxSum = Math.Min(maxSum, itemsSumCompatibleWithPayment);
            }
            Model.Numpad.SetValue(maxSum);
        }

        /// <summary>
        /// Selects the group's default payment type with no additional currency, but only if the
        /// model's payment type list contains it. Otherwise the selection is built with a null
        /// type.
        /// </summary>
        protected void ResetPaymentType()
        {
            List<IProductCategory> productCategories = Model.Order.Items
                .WithIncludedChildren()
                .Select(entry => entry.Category)
                .Distinct()
                .ToList();
            var paymentTypesApplyingToCategories = Model.PaymentTypes
                .Where(x => true);
            var paymentTypes = paymentTypesApplyingToCategories
                .ToList();
            var defaultPaymentType = Services.Config.Group.Current.DefaultPaymentType;
            var paymentType = defaultPaymentType != null && paymentTypes.Contains(defaultPaymentType) ? defaultPaymentType : null;
            SetCurrentPaymentType(PaymentTypeAndCurrency.Create(paymentType, null), isDefault: true);
        }

        private void AddPrepay(object sender, RoutedEventArgs e)
        {
            // The check applies only to a base-currency selection. The entered value must already
            // equal its currency-specific rounded form, otherwise the amount is refused with a
            // minimum-denomination message and nothing is added.
            if (Model.CurrentPaymentTypeAndCurrency != null
                && Model.CurrentPaymentTypeAndCurrency.AdditionalCurrency == null
                && Model.Numpad.DecimalValue !=
                CurrencyHelper.CurrencySpecificMoneyRound(Model.Numpad.DecimalValue, false))
            {
                MessageBox.ShowOk(CommonUILocalResources.MinimumDenominationViolation, CommonUILocalResources.Attention);
                return;
            }
            AddPrepay();
        }

        /// <summary>
        /// Closing this way reports Cancel to whoever opened the popup.
        /// </summary>
        private void ClosePrepayPopup(object sender, RoutedEventArgs e)
        {
            this.ClosePopup(IxteMex.Common.MessageBox.DialogResult.Cancel);
        }

        /// <summary>
        /// The base version has no rule and throws, so a subclass that calls GetPaymentTypes or
        /// UpdatePaymentTypes has to override it.
        /// </summary>
        protected virtual bool IsPaymentTypeEnabled(IPaymentType paymentType)
        {
            throw new NotSupportedException();
        }

        private void Events_PrepayPaymentTypeSelected(object sender, ModelEventArgs<PaymentTypeAndCurrency> e)
        {
            // A selection with no payment type clears the current choice instead of being treated
            // as an error.
            IPaymentType paymentType = e.Model?.PaymentType;
            if (paymentType == null)
            {
                SetCurrentPaymentType(null);
                return;
            }

            var delivery = Model.Order as IDeliveryOrderBuilder;
            if (delivery != null)
            {
                // On a delivery order with no customer, the card payment type is refused, because
                // it needs a known guest.
                if (delivery.Delivery.CustomerId == null && e.Model.PaymentType.IsBraratroCard51())
                {
                    MessageBox.ShowWarning(PaymentPageLocalResources.UnableToAddBraratroCardPaymentTypeForAnonymousGuest);
                    return;
                }
            }

            // The view may offer a type that the model no longer allows. That case is reported by
            // name and the current selection is kept.
            if (!Model.PaymentTypes.Contains(paymentType))
            {
                MessageBox.ShowWarning(string.Format(PrepayLocalResources.DisabledPaymentTypeFormat, paymentType.Name));
                return;
            }

            SetCurrentPaymentType(e.Model);
        }

        /// <summary>
        /// The model is set before the view event is raised, so view handlers see the new
        /// selection. The isDefault argument has no effect in this base implementation.
        /// </summary>
        protected virtual void SetCurrentPaymentType(PaymentTypeAndCurrency paymentTypeAndCurrency, bool isDefault = false)
        {
            Model.CurrentPaymentTypeAndCurrency = paymentTypeAndCurrency;
            Events.OnSetPrepayPaymentTypeInView(this, paymentTypeAndCurrency);
            Model.Numpad.SetAdditionalCurrency(paymentTypeAndCurrency?.AdditionalCurrency);
            // Prefilling happens only for types flagged SetExactSum and only when InitialSum
            // exists, which keeps SetExactSum from throwing.
            if (paymentTypeAndCurrency != null && paymentTypeAndCurrency.PaymentType.SetExactSum) {
                if (Model.InitialSum != null) {
                    SetExactSum();
                }
            }
        }

        /// <summary>
        /// The result is a lazy query, so the filters run only when the caller enumerates it. It
        /// keeps types that are not deleted, are available for prepayment on this order and pass
        /// IsPaymentTypeEnabled.
        /// </summary>
        protected virtual IEnumerable<IPaymentType> GetPaymentTypes()
        {
            return Services.ServerEntities
                .GetAllNotDeleted<IPaymentType>()
                .Where(paymentType => Services.Payment.IsAvailableForPrepayment(paymentType, Model.Order))
                .Where(IsPaymentTypeEnabled);
        }

        /// <summary>
        /// The current selection is pushed to the view again after the list refresh, so the view
        /// shows it against the new list.
        /// </summary>
        protected void UpdatePaymentTypes()
        {
            Model.UpdatePaymentTypes(GetPaymentTypes());
            Events.OnUpdatePrepayViewPaymentTypes(this);
            Events.OnSetPrepayPaymentTypeInView(this, Model.CurrentPaymentTypeAndCurrency);
        }


        /// <summary>
        /// Returns null whenever the prepayment must not be created: an incompatible discount, an
        /// external type without configuration, a refused category warning, or a failed
        /// initialization. A sum of zero is accepted and a negative sum throws.
        /// </summary>
        protected IPaymentItem CreatePaymentItem(PaymentTypeAndCurrency paymentTypeAndCurrency, decimal sum, PaymentCreationPath paymentCreationPath, Brarovo.Framework.Common.CardProcessor.ICardInfo card = null, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData = null)
        {
            if (paymentTypeAndCurrency == null)
            {
                throw new ArgumentNullException("paymentTypeAndCurrency");
            }
            if (sum < 0)
            {
                throw new InvalidOperationException();
            }

            if (!CheckIsPaymentCombinableWithDiscounts(paymentTypeAndCurrency.PaymentType))
            {
                return null;
            }

            IPaymentItem paymentItem;
            try
            {
                var cashPaymentType = paymentTypeAndCurrency.PaymentType as ICashPaymentType;
                // An additional-currency item is created only for a cash type with a currency set.
                // Every other combination becomes a plain base-currency item.
                paymentItem = cashPaymentType != null && paymentTypeAndCurrency.AdditionalCurrency != null
                    ? Services.Orders.CreatePaymentItem(cashPaymentType, new CurrencyInfo(paymentTypeAndCurrency.AdditionalCurrency, Model.CurrencyRates[paymentTypeAndCurrency.AdditionalCurrency]), null)
                    : Services.Orders.CreatePaymentItem(paymentTypeAndCurrency.PaymentType, null);
            }
            catch (ExternalPaymentTypeConfigurationException e)
            {
                // The exception's own message is shown when it has one. Otherwise a generic
                // not-configured message names the payment type.
                string messageError = string.IsNullOrEmpty(e.Message) 
                    ? string.Format(PrepayLocalResources.PaymentTypeNotConfigured, paymentTypeAndCurrency.PaymentType.Name) 
                    : e.Message;

                MessageBox.ShowError(messageError);
                return null;
            }
            // For a currency item, CurrencyInfo.Sum keeps the amount as entered and Sum holds its
            // base-currency value. The category check that follows compares Sum.
            if (paymentItem.CurrencyInfo != null)
            {
                paymentItem.CurrencyInfo.Sum = sum;
                paymentItem.Sum = CurrencyHelper.GetSumInCurrentCurrency(Model.CurrencyRates[paymentItem.CurrencyInfo.Currency], sum);
            }
            else
            {
                paymentItem.Sum = sum;
            }

            // The category check runs before the payment is processed, against the entered item sum.
            if (!CheckIsPaymentCompatibleWithProductCategories(paymentItem))
            {
                return null;
            }

            if (!TryToInitPaymentItem(paymentTypeAndCurrency.PaymentType, paymentItem, sum, paymentCreationPath, card, deliveryAdditionalPaymentData))
            {
                return null;
            }

            return paymentItem;
        }

        /// <summary>
        /// Runs the steps in a fixed order and stops at the first refusal: voucher setup, the
        /// max-sum cap, the taxation system, then credit, write-off, card and external setup, and
        /// finally processing. Steps that already ran before a refusal are not undone here.
        /// </summary>
        protected bool TryToInitPaymentItem(IPaymentType paymentType, IPaymentItem paymentItem, decimal sum, PaymentCreationPath paymentCreationPath, Brarovo.Framework.Common.CardProcessor.ICardInfo card, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }

            IPaymentInitializationController paymentInitializationController = Controllers.GetPaymentInitialization();

            IVoucherPaymentItem voucherPayment = paymentItem as IVoucherPaymentItem;
            if (voucherPayment != null && !paymentInitializationController.InitializeVoucherPaymentItem(voucherPayment, Model.Order))
            {
                return false;
            }

            IOrderPrices pricesForOrderSplitted = Services.PriceList.CalculateOrGetFixedPriceInfos(Model.Order);
            // The maximum is computed after voucher initialization, so a voucher item is already
            // set up when the payment type decides its limit.
            var maxPrepaySum = paymentType.GetMaxPrepaySum(Model.Order, paymentItem, pricesForOrderSplitted);
            // The entered sum, which is in the additional currency when one is set, is converted
            // to the base currency before comparing it with the maximum returned by the payment type.
            var sumInCurrentCurrency = paymentItem.CurrencyInfo != null
                ? CurrencyHelper.GetSumInCurrentCurrency(Model.CurrencyRates[paymentItem.CurrencyInfo.Currency], sum)
                : sum;
            // For example, a maximum of 500 against an entered 600 asks the user. Answering no
            // cancels. Answering yes lowers the item to 500 in base currency.
            if (maxPrepaySum < sumInCurrentCurrency)
            {
                string warning = string.Format(PrepayLocalResources.PrepaySumIsGreaterThanMax, paymentType.Name,
                    maxPrepaySum.MoneyToString(true, true));
                if (!MessageBox.ShowYesNo(warning, PrepayLocalResources.PrepaySumIsGreaterThanMaxTitle))
                {
                    return false;
                }
                if (paymentItem.CurrencyInfo != null)
                {
                    // The maximum is converted to the additional currency and then back again, so
                    // CurrencyInfo.Sum and Sum both come from the same rounded amount.
                    maxPrepaySum = CurrencyHelper.GetSumInAdditionalCurrency(paymentItem.CurrencyInfo.Currency.ConvertTo(), Model.CurrencyRates[paymentItem.CurrencyInfo.Currency], maxPrepaySum);
                    paymentItem.CurrencyInfo.Sum = maxPrepaySum;
                    paymentItem.Sum = CurrencyHelper.GetSumInCurrentCurrency(Model.CurrencyRates[paymentItem.CurrencyInfo.Currency], maxPrepaySum);
                }
                else
                {
                    paymentItem.Sum = maxPrepaySum;
                }

            }
            else
            {
                if (paymentItem.CurrencyInfo != null)
                {
                    
                    paymentItem.CurrencyInfo.Sum = sum;
                    paymentItem.Sum = CurrencyHelper.GetSumInCurrentCurrency(Model.CurrencyRates[paymentItem.CurrencyInfo.Currency], sum);
                    var remainSum = Model.OrderTotalSum - Model.DecimalSum - paymentItem.Sum;
                    // Applies only when the whole InitialSum was entered. A leftover of
                    // OrderTotalSum minus DecimalSum minus this item that is nonzero and smaller
                    // than the currency's minimal coin in base currency is added to the item. For
                    // example, a total of 1000 with the item at 999.7 and a coin worth 0.5 gives a
                    // Sum of 1000. A negative leftover also passes, so 1000.2 is lowered to 1000.
                    if (Model.InitialSum - sum == 0 && remainSum != 0 && remainSum < CurrencyHelper.GetSumInCurrentCurrency(Model.CurrencyRates[paymentItem.CurrencyInfo.Currency], paymentItem.CurrencyInfo.Currency.ConvertTo().GetMinimalCurrencyValue()))
                    {
                        paymentItem.Sum += remainSum;
                        
                    }


                }
                else
                {
                    paymentItem.Sum = sum;
                }
            }

            // The taxation system is chosen before the type-specific setup, and cancelling the
            // choice stops the prepayment.
            if (!SetTaxationSystemForPrepay(paymentItem))
            {
                return false;
            }

            ICreditPaymentItem creditPayment = paymentItem as ICreditPaymentItem;
            if (creditPayment != null && !paymentInitializationController.InitializeCreditPaymentItem(creditPayment, deliveryAdditionalPaymentData, Model.Order))
            {
                return false;
            }
            
            IWriteoffPaymentItem writeOffPayment = paymentItem as IWriteoffPaymentItem;
            if (writeOffPayment != null && !paymentInitializationController.InitializeWriteoffPaymentItem(writeOffPayment, Model.Order))
            {
                return false;
            }
            
            IBraratroCard51PaymentItem cardPayment = paymentItem as IBraratroCard51PaymentItem;
            if (cardPayment != null && !paymentInitializationController.InitializeBraratroCard51PaymentItem(cardPayment, Model.Order))
            {
                return false;
            }

            IExternalPaymentItem externalPayment = paymentItem as IExternalPaymentItem;
            if (externalPayment != null && !paymentInitializationController.InitializeExternalPaymentItem(externalPayment, Model.Order))
            {
                return false;
            }

            // Processing is interactive and not forced, so it can still refuse. Its result becomes
            // the result of the whole initialization.
            return paymentInitializationController.ProcessInitializablePayment(paymentItem, Model.Order, paymentCreationPath, force: false, interactive: true, card);
        }

        private bool CheckIsPaymentCombinableWithDiscounts(IPaymentType paymentType)
        {
            // Discounts are applied here without precomputed prices. Only the first incompatible
            // discount type returned is named in the error.
            IBaseDiscountType incompatibleDiscount = Services.Discounts.TryGetIncompatibleDiscountType(Services.Discounts.ApplyOrGetFixedDiscounts(Model.Order, null), paymentType);
            if (incompatibleDiscount == null)
            {
                return true;
            }

            MessageBox.ShowError(string.Format(CommonUILocalResources.PaymentTypeAndDiscountAreIncompatible, paymentType.Name, incompatibleDiscount.Name));
            return false;
        }

        /// <summary>
        /// An order without items always passes. Otherwise the user is asked only when the item's
        /// base-currency Sum exceeds the compatible items' sum and incompatible items exist. For
        /// example, with compatible 300 and incompatible 200, a Sum of 400 asks and a Sum of 250
        /// passes.
        /// </summary>
        protected virtual bool CheckIsPaymentCompatibleWithProductCategories(IPaymentItem paymentItem)
        {
            if (Model.Order.Items.IsEmpty())
            {
                return true;
            }

            IOrderPrices pricesForOrderSplitted = Services.PriceList.CalculateOrGetFixedPriceInfos(Model.Order);
            List<IAppliedDiscountItem> discounts = Services.Discounts.ApplyOrGetFixedDiscounts(Model.Order, pricesForOrderSplitted).ToList();
            IOrderTaxes taxes = Services.PriceList.CalculateOrGetFixedTaxInfos(Model.Order, pricesForOrderSplitted, discounts);

            decimal itemsSumCompatibleWithPayment = Services.Payment.GetItemsSumCompatibleWithPayment(paymentItem.Type, discounts, Model.Order, pricesForOrderSplitted, taxes);
            decimal itemsSumIncompatibleWithPayment = Services.Payment.GetItemsSumIncompatibleWithPayment(paymentItem.Type, discounts, Model.Order, pricesForOrderSplitted, taxes);

            return !(paymentItem.Sum > itemsSumCompatibleWithPayment && itemsSumIncompatibleWithPayment > 0) ||
                MessageBox.ShowYesNo(string.Format(PrepayLocalResources.OrderContainsIncompatibleProductsWarningForPrepay,
                    paymentItem.Type.Name, itemsSumCompatibleWithPayment.MoneyToString()), PrepayLocalResources.PrepayTitle);
        }


        /// <summary>
        /// With manual selection on, the user picks from every TaxationSystem value, and cancelling
        /// (null) returns false. Otherwise the group setting for the order type is used and the
        /// result is always true.
        /// </summary>
        protected bool SetTaxationSystemForPrepay(IPaymentItem paymentItem)
        {
            IGroup currentGroup = Services.Config.Group.Current;
            if (currentGroup.TaxationSystemsSettings.IsManuallySelectionTaxationSystemForPrepay)
            {
                TaxationSystem taxationSystem = ViewManager.ChooseTaxationSystem(TaxationSystem.VALUES);
                if (taxationSystem == null)
                {
                    return false;
                }
                paymentItem.TaxationSystem = taxationSystem;
            }
            else
            {
                paymentItem.TaxationSystem = currentGroup.GetTaxationSystemForPrepayBySettings(Model.Order.OrderType);
            }

            return true;
        }
    }
}
