/*
 * Wraps one IPaymentItem for the payment column. Update sorts the item into a PaymentKind, then
 * builds its short and full display names from a format chosen by that kind. It then sets the
 * delete and edit rights for the kind and refreshes the sums. UpdateSums can also be called on its
 * own: it re-reads the amount and formats the main sum and, if there is one, the foreign-currency
 * sum. Because the constructor calls Update, every property is filled before the object is used.
 * Item never changes, and Type, MinSum and MaxSum read straight through to it each time they are
 * read.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Windows;

namespace IxteMex.Model.Payment
{
    // модель платежа + её отображение в колонке платежей
    internal sealed class PaymentItemModel : PaymentItemBaseModel, IPaymentItemModel
    {
        #region Construction

        /// <summary>
        /// Holds one format for each PaymentKind. Update looks up every kind that GetPaymentKind
        /// returns, so a kind with no entry here makes that lookup throw KeyNotFoundException.
        /// Payment, Cash, Card and WriteOff all share one format. The values are read from the
        /// resources once, when this type is first initialized.
        /// </summary>
        private static readonly IDictionary<PaymentKind, string> StringFormatMap = new Dictionary<PaymentKind, string>
        {
            { PaymentKind.Automatic, PaymentPageLocalResources.AutomaticPaymentItemWrapperFormat },
            { PaymentKind.ExternalNonProcessed, PaymentPageLocalResources.ExternalPaymentItemWrapperFormat },
            { PaymentKind.ExternalProcessed, PaymentPageLocalResources.ExternalProcessedPaymentItemWrapperFormat },
            { PaymentKind.Payment, PaymentPageLocalResources.PaymentItemWrapperFormat },
            { PaymentKind.Cash, PaymentPageLocalResources.PaymentItemWrapperFormat },
            { PaymentKind.Card, PaymentPageLocalResources.PaymentItemWrapperFormat },
            { PaymentKind.WriteOff, PaymentPageLocalResources.PaymentItemWrapperFormat },
            { PaymentKind.Preliminary, PaymentPageLocalResources.PreliminaryPaymentItemWrapperFormat },
            { PaymentKind.Prepay, PaymentPageLocalResources.PrepaymentItemWrapperFormat },
            { PaymentKind.Donation, PaymentPageLocalResources.DonationItemWrapperFormat },
        };

        /// <summary>
        /// The format gets two arguments: {0} is the payment type name (with the donation name) and
        /// {1} is the special payment info. A format may leave either of them out. A locally
        /// fiscalized item has its short name wrapped once more, passed as {0} to the fiscalized
        /// format.
        /// </summary>
        private static string GetPaymentInfoShortName(IPaymentItem item, string formatString)
        {
            if (item == null) { throw new ArgumentNullException(nameof(item)); }
            if (formatString == null) { throw new ArgumentNullException(nameof(formatString)); }
            string paymentInfoShortName = string.Format(formatString,
                                                        item.GetPaymentTypeWithDonationName(),
                                                        item.GetSpecialPaymentInfo());
            return item.IsFiscalizedLocally
                   ? string.Format(PaymentPageLocalResources.FiscalizedLocallyPaymentItemWrapperFormat,
                                   paymentInfoShortName)
                   : paymentInfoShortName;
        }

        /// <summary>
        /// The full name is the short name followed by the local name of the external payment group
        /// of the item's type, put together by PaymentNameFormat.
        /// </summary>
        private static string GetPaymentInfoName(IPaymentItem item, string shortName)
        {
            if (item == null) { throw new ArgumentNullException(nameof(item)); }
            return string.Format(PaymentPageLocalResources.PaymentNameFormat,
                                 shortName,
                                 item.Type.GetExternalPaymentGroup().GetLocalName());
        }

        /// <summary>
        /// The order of the checks sets the priority when several flags are set: preliminary comes
        /// before donation, donation before external, and external before automatic. A prepay flag
        /// only counts when none of these apply; what is left is a usual payment, cash, card or
        /// writeoff by its type's group. Moving a check changes the kind, and with it the
        /// edit and delete rights.
        /// </summary>
        private static PaymentKind GetPaymentKind(IPaymentItem item)
        {
            if (item == null) { throw new ArgumentNullException(nameof(item)); }
            if (item.IsPreliminary) { return PaymentKind.Preliminary; }
            if (item.DonationInfo != null) { return PaymentKind.Donation; }
            // For example, an item that is both external and automatic always gets one of the two
            // external kinds. That makes it non-editable, and whether it can be deleted depends on
            // Item.AllowDelete.
            if (item.IsExternal)
                return item.IsProcessedExternally ? PaymentKind.ExternalProcessed : PaymentKind.ExternalNonProcessed;
            if (item.IsAutomatic) { return PaymentKind.Automatic; }
            if (item.Prepay) { return PaymentKind.Prepay; }
            // A usual payment is told by its type's group (the payment screens rank and pick items by it).
            if (item.Type.IsCash()) { return PaymentKind.Cash; }
            if (item.Type.IsCard()) { return PaymentKind.Card; }
            // Reached only when the type is neither cash nor card. A WRITEOFF group gives
            // WriteOff, and any other group falls back to Payment.
            return item.Type.PaymentGroup == PaymentGroup.WRITEOFF ? PaymentKind.WriteOff : PaymentKind.Payment;
        }

        /// <summary>
        /// Calls the parameterless base constructor, so the base class null check on the name is
        /// skipped; Update sets Name right after.
        /// </summary>
        public PaymentItemModel(IPaymentItem item): base()
        {
            if (item == null) { throw new ArgumentNullException(nameof(item)); }
            Item = item;
            Update();
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Changes made to the item later show up in the display properties only after Update or
        /// UpdateSums runs again.
        /// </summary>
        public IPaymentItem Item { get; }
        public IPaymentType Type => Item.Type;
        public decimal? MinSum => Item.MinSum;
        public decimal? MaxSum => Item.MaxSum;

        public PaymentKind Kind
        {
            get { return (PaymentKind) GetValue(KindProperty); }
            private set { SetValue(KindPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey KindPropertyKey =
            DependencyPropertyHelper<PaymentItemModel>.RegisterReadOnly(o => o.Kind);

        public static readonly DependencyProperty KindProperty =
            KindPropertyKey.DependencyProperty;

        public string MainCurrencySum
        {
            get { return (string) GetValue(MainCurrencySumProperty); }
            private set { SetValue(MainCurrencySumPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey MainCurrencySumPropertyKey =
            DependencyPropertyHelper<PaymentItemModel>.RegisterReadOnly(o => o.MainCurrencySum);

        public static readonly DependencyProperty MainCurrencySumProperty =
            MainCurrencySumPropertyKey.DependencyProperty;

        public string AdditionalCurrencySum
        {
            get { return (string) GetValue(AdditionalCurrencySumProperty); }
            private set { SetValue(AdditionalCurrencySumPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey AdditionalCurrencySumPropertyKey =
            DependencyPropertyHelper<PaymentItemModel>.RegisterReadOnly(o => o.AdditionalCurrencySum);

        public static readonly DependencyProperty AdditionalCurrencySumProperty =
            AdditionalCurrencySumPropertyKey.DependencyProperty;

        public string ShortName
        {
            get { return (string) GetValue(ShortNameProperty); }
            private set { SetValue(ShortNamePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey ShortNamePropertyKey =
            DependencyPropertyHelper<PaymentItemModel>.RegisterReadOnly(o => o.ShortName);

        public static readonly DependencyProperty ShortNameProperty =
            ShortNamePropertyKey.DependencyProperty;

        #endregion Properties

        #region IPaymentItemModel methods

        /// <summary>
        /// The order of these steps matters. Kind must come first, because both the format lookup
        /// and the switch depend on it. ShortName must come before Name, because Name wraps
        /// ShortName. A kind with no format throws at the lookup before it reaches the switch.
        /// </summary>
        public void Update()
        {
            Kind = GetPaymentKind(Item);
            ShortName = GetPaymentInfoShortName(Item, StringFormatMap[Kind]);
            Name = GetPaymentInfoName(Item, ShortName);
            switch (Kind)
            {
                // Automatic and Preliminary lines can be edited but not deleted, whatever the item
                // says.
                case PaymentKind.Automatic:
                    AllowDelete = false;
                    AllowEdit = true;
                    break;
                case PaymentKind.ExternalNonProcessed:
                    // External lines and usual lines take their delete right from the item and are
                    // never editable.
                    AllowDelete = Item.AllowDelete;
                    AllowEdit = false;
                    break;
                case PaymentKind.ExternalProcessed:
                    AllowDelete = Item.AllowDelete;
                    AllowEdit = false;
                    break;
                case PaymentKind.Payment:
                case PaymentKind.Cash:
                case PaymentKind.Card:
                case PaymentKind.WriteOff:
                    AllowDelete = Item.AllowDelete;
                    AllowEdit = false;
                    break;
                case PaymentKind.Preliminary:
                    AllowDelete = false;
                    AllowEdit = true;
                    break;
                // Prepay lines are always deletable, even when Item.AllowDelete is false; Donation
                // lines can be neither deleted nor edited.
                case PaymentKind.Prepay:
                    AllowDelete = true;
                    AllowEdit = false;
                    break;
                case PaymentKind.Donation:
                    AllowDelete = false;
                    AllowEdit = false;
                    break;
                default:
                    throw new UnsupportedEnumValueException<PaymentKind>(nameof(Kind), Kind);
            }
            // The sums are refreshed last; they do not depend on the kind or the rights.
            UpdateSums();
        }

        public void UpdateSums()
        {
            // Copies the amount into the base-class Sum, so ToActionLogString and the formatted
            // strings below all use the same value.
            Sum = Item.Sum;

            MainCurrencySum = CurrencyHelper.MoneyToString(Sum, showCurrency: null, includeCurrencyName: true);

            // Filled only when the item carries CurrencyInfo: that sum, in its converted currency,
            // is wrapped in parentheses. Otherwise the value is left null.
            AdditionalCurrencySum = Item.CurrencyInfo != null
                                    ? "(" + CurrencyHelper.MoneyToString(Item.CurrencyInfo.Sum,
                                                                         Item.CurrencyInfo.Currency.ConvertTo(),
                                                                         showCurrency: null,
                                                                         includeCurrencyName: true) + ")"
                                    : null;
        }

        /// <summary>
        /// A payment not processed yet (still New) whose line allows deletion goes without a
        /// processing (storno) step.
        /// </summary>
        public bool CanDeleteWithoutProcessing()
        {
            // Uses this model's AllowDelete as Update set it for the kind, not Item.AllowDelete
            // directly. For example, a New Prepay line returns true even when the item forbids
            // deletion, while a Donation line always returns false.
            return AllowDelete && Item.Status == PaymentItemStatus.New;
        }

        #endregion IPaymentItemModel methods
    }
}
