using System;
using System.Collections.Generic;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;

namespace IxteMex.Model.Payment
{
    /// <summary>
    /// Model for payment screen.
    /// </summary>
    internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel
    {
        #region Public properties
        
        /// <summary>
        /// Sum of all not fiscal entities payments without change (used on non-fiscal ICommunicator)
        /// </summary>
        /// <remarks><is changed on SelectedPayment batch update></remarks>
        public decimal PaymentsWithoutChangeSum
        {
            // Read-only from outside: only the model's own batch update of selected payments
            // writes this value, so a setter here would bypass that recalculation.
            get { return (decimal)GetValue(PaymentsWithoutChangeSumProperty); }
        }

        /// <summary>
        /// Current amount of inserted money in result currency.
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        [UsedImplicitly]
        public decimal CurrentResultSum
        {
            get { return (decimal)GetValue(CurrentResultSumProperty); }
        }
        
        /// <summary>
        /// Is model has some paymets or not.
        /// </summary>
        public bool HasPayments
        {
            get { return (bool)GetValue(HasPaymentsProperty); }
        }
        
        /// <summary>
        /// Remaining sum of order price.
        /// </summary>
        /// <remarks>is changed on SelectedPayment batch update</remarks>
        public decimal RemainingSum
        {
            get { return (decimal)GetValue(RemainingSumProperty); }
        }

        /// <summary>
        /// Total remaining sum without trailing zeros
        /// </summary>
        /// <remarks>is changed on SelectedPayment batch update</remarks>
        public decimal TotalRemainingSum
        {
            get { return (decimal)GetValue(TotalRemainingSumProperty); }
        }
        
        /// <summary>
        /// Change in the result currency.
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        public decimal ChangeSum
        {
            get { return (decimal)GetValue(ChangeSumProperty); }
        }

        /// <summary>
        /// Total change sum without trailing zeros
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        public decimal TotalChangeSum
        {
            get { return (decimal)GetValue(TotalChangeSumProperty); }
        }

        /// <summary>
        /// Sum (in result currency) of entered card payments.
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        public decimal CardSum 
        {
            get { return (decimal)GetValue(CardSumProperty); }
        }

        /// <summary>
        /// Sum (in result currency) of entered card payments without donations.
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        public decimal CardSumWithoutDonations
        {
            get { return (decimal)GetValue(CardSumWithoutDonationsProperty); }
        }

        /// <summary>
        /// Are all card payments valid.
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        public bool CardPaymentsValid 
        {
            get { return (bool)GetValue(CardPaymentsValidProperty); }
        }
        
        /// <summary>
        /// Info about current customers display.
        /// </summary>
        public CustomerDisplayData CustomerDisplayData
        {
            // Returns a cached field rather than a dependency property, so bindings are not
            // notified when the cached object is replaced.
            get { return _customerDisplayData_cached; }
        }
        
        /// <summary>
        /// Current amount of inserted money in main currency.
        /// </summary>
        /// <remarks>is changed when PaymentsWithoutChangeSumProperty is changing of SelectedPayment added or removed</remarks>
        public decimal CurrentSum
        {
            get { return (decimal)GetValue(CurrentSumProperty); }
        }

        /// <summary>
        /// Current amount of inserted money in current currency.
        /// </summary>
        /// <remarks>is changed when AvalableMoney is changed</remarks>
        public decimal CurrentCurrencySum
        {
            get { return (decimal)GetValue(CurrentCurrencySumProperty); }
        }

        /// <summary>
        /// Включены ли налоги в стоимость.
        /// </summary>
        public bool AreTaxesIncluded
        {
            get { return (bool)GetValue(AreTaxesIncludedProperty); }
            // Private setter over a read-only key: the view can bind to this value but only the
            // model can change it.
            private set { SetValue(AreTaxesIncludedPropertyKey, value); }
        }

        /// <summary>
        /// Value used to set visibility state of [Prepays] control group
        /// </summary>
        public bool IsPrepayVisible 
        {   
            get { return (bool)GetValue(IsPrepayVisibleProperty); }
            private set { SetValue(IsPrepayVisiblePropertyKey, value); }
        }
        
        /// <summary>
        /// Проверяет, деактивирована ли кнопка [уменьшить проц] показа уменьшенной/увеличенной суммы.
        /// </summary>
        public bool HideDecrease
        {
            get { return (bool)GetValue(HideDecreaseProperty); }
            private set { SetValue(HideDecreasePropertyKey, value); }
        }
        
        /// <summary>
        /// Проверяет, деактивирована ли кнопка [увеличить проц] показа уменьшенной/увеличенной суммы.
        /// </summary>
        public bool HideIncrease
        {
            get { return (bool)GetValue(HideIncreaseProperty); }
            private set { SetValue(HideIncreasePropertyKey, value); }
        }
        
        /// <summary>
        /// Payment for the exact guest was created in <see cref="CurrentSplitInfo"/> or null.
        /// </summary>
        public ISplitPaymentsBetweenGuestsModel CurrentSplitInfo 
        { 
            get { return (ISplitPaymentsBetweenGuestsModel)GetValue(CurrentSplitInfoProperty); }
            private set { SetValue(CurrentSplitInfoPropertyKey, value); }
        }

        /// <summary>
        /// Information, accounting split payments is enabled or not.
        /// </summary>
        /// <seealso cref="CurrentSplitInfo"/>
        public bool IsPaymentSplitEnabled 
        {   
            get { return (bool)GetValue(IsPaymentSplitEnabledProperty); } 
            private set { SetValue(IsPaymentSplitEnabledPropertyKey, value); }
        }

        /// <summary>
        /// Для заказов типа Bill.
        /// </summary>
        public bool IsBill
        {
            get { return (bool)GetValue(IsBillProperty); }
            private set { SetValue(IsBillPropertyKey, value); }
        }

        /// <summary>
        /// Режим разделения оплаты.
        /// </summary>
        public PaymentSplitMode PaymentSplitMode
        {  
            get { return (PaymentSplitMode)GetValue(PaymentSplitModeProperty); }
        }
        
        /// <summary>
        /// Customer prepay sum for the selected guest.
        /// </summary>
        public decimal SelectedGuestPrepaySum
        {
            get { return (decimal)GetValue(SelectedGuestPrepaySumProperty); }
        }
        
        /// <summary>
        /// Total sum of the selected guest.
        /// </summary>
        public decimal SelectedGuestTotalSum
        {
            get { return (decimal)GetValue(SelectedGuestTotalSumProperty); }
        }

        /// <summary>
        /// Are the selected guest's payments fully processed.
        /// </summary>
        public bool IsSelectedGuestProcessed 
        { 
            get { return (bool)GetValue(IsSelectedGuestProcessedProperty); }
        }
        
        /// <summary>
        /// Is exactly one unprocessed guest left or not.
        /// </summary>
        public bool OneUnprocessedGuestLeft
        {
            get { return (bool)GetValue(OneUnprocessedGuestLeftProperty); }
        }

        /// <summary>
        /// Name of the selected guest.
        /// </summary>
        public string SelectedGuestName
        {
            get { return (string)GetValue(SelectedGuestNameProperty); }
        }

        /// <summary>
        /// Value indicates that we should allow to change organization details
        /// </summary>
        public bool AllowChangeOrganizationDetails
        {
            get { return (bool)GetValue(AllowChangeOrganizationDetailsProperty); }
            private set { SetValue(AllowChangeOrganizationDetailsPropertyKey, value); }
        }

        /// <summary>
        /// Разрешено ли разделение блюд по гостям.
        /// </summary>
        public bool IsSplitDishesByGuestsEnabled
        {
            get { return (bool)GetValue(IsSplitDishesByGuestsEnabledProperty); }
        }
        
        /// <summary>
        /// Проверяет, доступно ли изменение применённых скидок
        /// </summary>
        public bool IsEditDiscountEnabled
        {
            get { return (bool)GetValue(IsEditDiscountEnabledProperty); }
            private set { SetValue(IsEditDiscountEnabledPropertyKey, value); }
        }

        /// <summary>
        /// Указывает, выделяется ли НДС в отдельный счет-фактуру.
        /// </summary>
        public bool IsSplitVat
        {
            get { return (bool)GetValue(IsSplitVatProperty); }
            // Unlike most members here this has a public setter on a writable dependency property,
            // so callers outside the model may flip the split VAT flag directly.
            set { SetValue(IsSplitVatProperty, value); }
        }
        
        /// <summary>
        /// Реквизиты компании для которой необходимо создать счет-фактуру
        /// </summary>
        public PaCompanyDetails PaCompanyDetails
        {
            get { return (PaCompanyDetails)GetValue(PaCompanyDetailsProperty); }
            // Public setter: the company details for the invoice can be replaced from outside the
            // model.
            set { SetValue(PaCompanyDetailsProperty, value); }
        }
        
        /// <summary>
        /// Текст подписи процентов уменьшения.
        /// </summary>
        public string DecreasePercentsLabelText
        {
            get { return (string)GetValue(DecreasePercentsLabelTextProperty); }
        }

        /// <summary>
        /// Текст подписи процентов увеличения.
        /// </summary>
        public string IncreasePercentsLabelText
        {
            get { return (string)GetValue(IncreasePercentsLabelTextProperty); }
        }
        
        /// <summary>
        /// Среднее значение увеличения.
        /// </summary>
        public decimal AverageIncreaseSum
        {
            get { return (decimal)GetValue(AverageIncreaseSumProperty); }
        }

        /// <summary>
        /// Среднее значение уменьшения.
        /// </summary>
        public decimal AverageDecreaseSum
        {
            get { return (decimal)GetValue(AverageDecreaseSumProperty); }
        }
        
        /// <summary>
        /// Идентификатор родительского заказа при разделении оплаты.
        /// </summary>
        public Guid? SplitPaymentParentOrderId
        {
            get { return (Guid?)GetValue(SplitPaymentParentOrderIdProperty); }
            private set { SetValue(SplitPaymentParentOrderIdPropertyKey, value); }
        }

        /// <summary>
        /// Разрешено ли создавать платежи.
        /// </summary>
        public bool IsPaymentsAddingEnabled => (bool)GetValue(IsPaymentsAddingEnabledProperty);

        /// <summary>
        /// Read-only collection of order items whose open price is in conflict; callers cannot add
        /// or remove items through this property.
        /// </summary>
        public IReadOnlyCollection<IOrderItemInfoBase> ItemsWithOpenPriceConflict =>
            (IReadOnlyCollection<IOrderItemInfoBase>)GetValue(ItemsWithOpenPriceConflictProperty);

        #endregion

        #region Nested types

        /// <summary>
        /// Orders payment items for display by a fixed rank: card first, then cash, automatic and
        /// external, donation, bonus, change, preliminary and prepay, and usual payments.
        /// </summary>
        private sealed class PaymentItemsComparer : IComparer<IPaymentItemBaseModel>
        {
            public int Compare(IPaymentItemBaseModel x, IPaymentItemBaseModel y)
            {
                // Equal kinds compare as equal, so the relative order among items of the same kind
                // depends on the sort algorithm used by the caller.
                return GetRank(x).CompareTo(GetRank(y));
            }

            private static int GetRank(IPaymentItemBaseModel item)
            {
                // Payment items are ranked by kind; bonus items are ranked by type because they
                // carry no payment kind.
                switch (item)
                {
                    case IPaymentItemModel paymentItem:
                        switch (paymentItem.Kind)
                        {
                            case PaymentKind.Cash:
                                return 2;

                            case PaymentKind.Card:
                                // Card payments come before cash so they are listed first.
                                return 1;

                            case PaymentKind.Automatic:
                            case PaymentKind.ExternalNonProcessed:
                            case PaymentKind.ExternalProcessed:
                                return 3;

                            case PaymentKind.Donation:
                                return 4;

                            case PaymentKind.Change:
                                return 6;

                            case PaymentKind.Preliminary:
                            case PaymentKind.Prepay:
                                return 7;

                            case PaymentKind.Payment:
                            case PaymentKind.WriteOff:
                                return 8;

                            default:
                                // A payment kind added to the enum without a rank here throws
                                // instead of sorting unpredictably, so every new kind needs an
                                // entry.
                                throw new UnsupportedEnumValueException<PaymentKind>(paymentItem.Kind);
                        }

                    case IBonusItemModel _:
                        // Bonus items sit between donations (4) and change (6), which is why rank
                        // 5 is not used by any payment kind.
                        return 5;

                    default:
                        // Any other implementation of the item interface is rejected; a new item
                        // model type must be given a rank here.
                        throw new ArgumentOutOfRangeException(nameof(item), item.GetType().Name,
                            "Unsupported payment item model type.");
                }
            }
        }

        #endregion
    }
}
