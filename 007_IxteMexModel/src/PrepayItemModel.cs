/*
 * Wraps one order payment item as a list entry. Create copies its identity, payment type with
 * currency, flags, status and sums, picks a display name and attaches an optional cash register.
 * All copied values are read-only fields except Sum, a dependency property with a public setter.
 * CanGiveChange is derived from the payment type, the external-processing flag and the cash
 * register.
 */
#region

using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;
using System.Windows;
using IxteMex.Common.MVCFramework;

#endregion

namespace IxteMex.Model
{
    internal sealed class PrepayItemModel : ModelBase<PrepayItemModel>, IPrepayItemModel
    {
        #region Dependency properties

        /// <summary>
        /// The only value that can change after construction; as a dependency property, its changes
        /// reach bindings.
        /// </summary>
        public static readonly DependencyProperty SumProperty =
          Register<decimal>(o => o.Sum);

        #endregion

        private readonly Guid id;
        private readonly ICashRegister cashRegister;
        private readonly PaymentTypeAndCurrency typeAndCurrency;
        private readonly string name;
        private readonly decimal additionalCurrencySum;
        private readonly bool isExternal;
        private readonly bool isProcessedExternally;
        private readonly PaymentItemStatus status;
        private readonly bool isPreliminary;

        public decimal Sum
        {
            get { return (decimal)GetValue(SumProperty); }
            set { SetValue(SumProperty, value); }
        }

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private PrepayItemModel(Guid id, ICashRegister cashRegister, PaymentTypeAndCurrency typeAndCurrency,
            string name, decimal sum, decimal additionalCurrencySum, bool isExternal, bool isProcessedExternally,
            PaymentItemStatus status, bool isPreliminary)
        {
            this.id = id;
            this.cashRegister = cashRegister;
            this.typeAndCurrency = typeAndCurrency;
            this.name = name;
            Sum = sum;
            this.additionalCurrencySum = additionalCurrencySum;
            this.isExternal = isExternal;
            this.isProcessedExternally = isProcessedExternally;
            this.status = status;
            this.isPreliminary = isPreliminary;
        }

        /// <summary>
        /// The register is null unless the caller passes one, and Update passes it only for prepay
        /// items. Without currency info, the currency is null and the additional currency sum is
        /// zero.
        /// </summary>
        public static IPrepayItemModel Create(IPaymentItem item, ICashRegister cashRegister = null)
        {
            if (item == null) throw new ArgumentNullException("item");

            var typeAndCurrency = new PaymentTypeAndCurrency(
                item.Type,
                item.CurrencyInfo == null ? null : item.CurrencyInfo.Currency);

            decimal additionalCurrencySum = item.CurrencyInfo == null ? decimal.Zero : item.CurrencyInfo.Sum;

            return new PrepayItemModel(
                item.Id,
                cashRegister,
                typeAndCurrency,
                GetPaymentName(item),
                item.Sum,
                additionalCurrencySum,
                item.IsExternal,
                item.IsProcessedExternally,
                item.Status,
                item.IsPreliminary);
        }

        /// <summary>
        /// The checks run in a fixed order and the first matching flag wins. A prepay is named as a
        /// prepay even if it is also external, and an externally processed item gets its own format
        /// before the plain external one. Items with none of these flags get the general format.
        /// </summary>
        private static string GetPaymentName(IPaymentItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (item.Prepay)
                return GetPaymentNameInternal(item, PrepayLocalResources.PrepayNameFormat);
            if (item.IsProcessedExternally)
                return GetPaymentNameInternal(item, PrepayLocalResources.ExternalProcessedPaymentItemNameFormat);
            if (item.IsExternal)
                return GetPaymentNameInternal(item, PrepayLocalResources.ExternalPaymentItemNameFormat);
            if (item.IsPreliminary)
                return GetPaymentNameInternal(item, PrepayLocalResources.PreliminaryPaymentItemNameFormat);

            return GetPaymentNameInternal(item, PrepayLocalResources.PaymentItemNameFormat);
        }

        /// <summary>
        /// Every format receives the type-with-currency name as argument 0 and the special payment
        /// info as argument 1.
        /// </summary>
        private static string GetPaymentNameInternal(IPaymentItem item, string formatString)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (formatString == null) throw new ArgumentNullException("formatString");

            return string.Format(formatString, item.GetPaymentTypeWithCurrencyName(), item.GetSpecialPaymentInfo());
        }

        public Guid Id
        {
            get { return id; }
        }

        public ICashRegister CashRegister
        {
            get { return cashRegister; }
        }

        public PaymentTypeAndCurrency TypeAndCurrency
        {
            get { return typeAndCurrency; }
        }

        public string Name
        {
            get { return name; }
        }

        public decimal AdditionalCurrencySum
        {
            get { return additionalCurrencySum; }
        }

        public bool IsExternal
        {
            get { return isExternal; }
        }

        public bool IsProcessedExternally
        {
            get { return isProcessedExternally; }
        }

        public PaymentItemStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Requires a type that displays change, internal processing and no cash register; items
        /// created with a register, as prepay items are, never give change.
        /// </summary>
        public bool CanGiveChange
        {
            get { return TypeAndCurrency.PaymentType.CanDisplayChange && !IsProcessedExternally && CashRegister == null; }
        }

        public bool IsPreliminary
        {
            get { return isPreliminary; }
        }
    }
}
