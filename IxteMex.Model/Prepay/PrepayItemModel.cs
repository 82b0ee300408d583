/*
 * Turns one payment item of an order into a view model for the prepay window, keeping a snapshot
 * of the item's values taken when the model is created. Create reads the item once, builds its
 * display name and copies its id, type, currency, donation type, flags and status into readonly
 * fields. Only Sum lives in a dependency property and can change afterwards. GetPaymentName
 * chooses a format string by the kind of item, and GetPaymentNameInternal fills it in.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Prepay
{
    [UsedImplicitly]
    internal sealed class PrepayItemModel : ModelBase<PrepayItemModel>, IPrepayItemModel
    {
        private readonly Guid id;
        /// <summary>
        /// Null when Create is called without a register; CanGiveChange can be true only in that
        /// case.
        /// </summary>
        private readonly ICashRegister cashRegister;
        private readonly PaymentTypeAndCurrency typeAndCurrency;
        private readonly IDonationType donationType;
        private readonly string name;
        /// <summary>
        /// Zero when the source item has no currency info, never null.
        /// </summary>
        private readonly decimal additionalCurrencySum;
        private readonly bool isExternal;
        private readonly bool isProcessedExternally;
        private readonly PaymentItemStatus status;
        private readonly bool isPreliminary;
        private readonly bool isFiscalizedLocally;

        /// <summary>
        /// Private, so instances come only from Create, which derives every argument from a payment
        /// item.
        /// </summary>
        private PrepayItemModel(Guid id,
                                ICashRegister cashRegister,
                                PaymentTypeAndCurrency typeAndCurrency,
                                IDonationType donationType,
                                string name,
                                decimal sum,
                                decimal additionalCurrencySum,
                                bool isExternal,
                                bool isProcessedExternally,
                                PaymentItemStatus status,
                                bool isPreliminary,
                                bool isFiscalizedLocally)
        {
            this.id = id;
            this.cashRegister = cashRegister;
            this.typeAndCurrency = typeAndCurrency;
            this.donationType = donationType;
            this.name = name;

            // Sum is stored through SumProperty rather than a readonly field, so it is the one
            // value that can be changed after construction. SumProperty is a static field, so it
            // is set up before this constructor can use it.
            Sum = sum;

            this.additionalCurrencySum = additionalCurrencySum;
            this.isExternal = isExternal;
            this.isProcessedExternally = isProcessedExternally;
            this.status = status;
            this.isPreliminary = isPreliminary;
            this.isFiscalizedLocally = isFiscalizedLocally;
        }

        /// <summary>
        /// The cashRegister argument is optional. Passing it stops the item from offering change in
        /// CanGiveChange.
        /// </summary>
        [NotNull]
        public static IPrepayItemModel Create([NotNull] IPaymentItem item, ICashRegister cashRegister = null)
        {
            #region input parameters validation

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            #endregion

            // When the item has no CurrencyInfo, its type is paired with a null currency.
            var typeAndCurrency = new PaymentTypeAndCurrency(item.Type, item.CurrencyInfo?.Currency);
            var donationType = item.DonationInfo?.DonationType;
            // For example, an item with CurrencyInfo.Sum of 15 gives 15. An item without
            // CurrencyInfo gives 0.
            var additionalCurrencySum = item.CurrencyInfo?.Sum ?? decimal.Zero;

            return new PrepayItemModel(
                       item.Id,
                       cashRegister,
                       typeAndCurrency,
                       donationType,
                       GetPaymentName(item),
                       item.Sum,
                       additionalCurrencySum,
                       item.IsExternal,
                       item.IsProcessedExternally,
                       item.Status,
                       item.IsPreliminary,
                       item.IsFiscalizedLocally);
        }

        [NotNull, SuppressMessage("ReSharper", "InconsistentNaming")]
        private static string GetPaymentName([NotNull] IPaymentItem item)
        {
            #region input parameters validation

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            #endregion

            // The order of these checks sets the precedence. A donation item always uses the
            // general payment format, even if its other flags are set. A prepay that is also
            // external gets the prepay format, because the prepay check comes first.
            if (item.DonationInfo != null)
            {
                return GetPaymentNameInternal(item, PrepayLocalResources.PaymentItemNameFormat);
            }

            if (item.Prepay)
            {
                return GetPaymentNameInternal(item, PrepayLocalResources.PrepayNameFormat);
            }

            // Checked before IsExternal, so an item with both flags set gets the externally
            // processed format.
            if (item.IsProcessedExternally)
            {
                // внешне проводимый платеж
                return GetPaymentNameInternal(item, PrepayLocalResources.ExternalProcessedPaymentItemNameFormat);
            }

            if (item.IsExternal)
            {
                // внешний платеж
                return GetPaymentNameInternal(item, PrepayLocalResources.ExternalPaymentItemNameFormat);
            }

            // Reached only by items that are not donations, prepays or external, so the
            // preliminary format never overrides those.
            if (item.IsPreliminary)
            {
                // предварительный платеж
                return GetPaymentNameInternal(item, PrepayLocalResources.PreliminaryPaymentItemNameFormat);
            }

            // остальные платежи
            return GetPaymentNameInternal(item, PrepayLocalResources.PaymentItemNameFormat);
        }

        [NotNull]
        private static string GetPaymentNameInternal([NotNull] IPaymentItem item, [NotNull] string formatString)
        {
            #region input parameters validation

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (formatString == null)
            {
                throw new ArgumentNullException(nameof(formatString));
            }

            #endregion

            // Placeholder {0} receives the payment type together with its currency name, and {1}
            // receives the item's special payment info. The format string decides which of them
            // appear and in what order.
            return string.Format(formatString, item.GetPaymentTypeWithCurrencyName(), item.GetSpecialPaymentInfo());
        }

        #region Implementation of IEntity

        public Guid Id => id;

        #endregion

        #region Implementation of IPrepayItemModel

        /// <summary>
        /// Кассовый аппарат.
        /// </summary>
        public ICashRegister CashRegister => cashRegister;

        /// <summary>
        /// Тип и валюта платежа.
        /// </summary>
        public PaymentTypeAndCurrency TypeAndCurrency => typeAndCurrency;

        /// <summary>
        /// Информация о пожертвовании.
        /// </summary>
        public IDonationType DonationType => donationType;

        /// <summary>
        /// Имя типа платежа.
        /// </summary>
        public string Name => name;

        /// <summary>
        /// Сумма в доп. валюте.
        /// </summary>
        public decimal AdditionalCurrencySum => additionalCurrencySum;

        /// <summary>
        /// Признак внешнего платежа.
        /// </summary>
        public bool IsExternal => isExternal;

        /// <summary>
        /// Платеж проводится внешне.
        /// </summary>
        public bool IsProcessedExternally => isProcessedExternally;

        /// <summary>
        /// Статус платежа.
        /// </summary>
        public PaymentItemStatus Status => status;

        /// <summary>
        /// Доступна ли для выбора выдача сдачи по данной оплате (предоплате или же просто оплате) в окне предоплат/расчетов?
        /// </summary>
        public bool CanGiveChange => TypeAndCurrency.PaymentType.CanDisplayChange &&
                                     !IsProcessedExternally &&
                                     CashRegister == null;

        /// <summary>
        /// Предварительный платеж.
        /// </summary>
        public bool IsPreliminary => isPreliminary;

        /// <summary>
        /// Платеж был фискализирован локально.
        /// </summary>
        public bool IsFiscalizedLocally => isFiscalizedLocally;

        /// <summary>
        /// Сумма.
        /// </summary>
        public decimal Sum
        {
            // The unboxing cast expects the property to hold a decimal, which the
            // Register<decimal> call declares.
            get { return (decimal)GetValue(SumProperty); }
            set { SetValue(SumProperty, value); }
        }

        /// <summary>
        /// Links the Sum property to its stored value. Both the getter and the setter go through
        /// this field.
        /// </summary>
        public static readonly DependencyProperty SumProperty = Register<decimal>(o => o.Sum);

        #endregion
    }
}
