/*
 * Extension methods that sort an IPaymentType into cash, card, non-cash, discount or a specific
 * payment system, and then use those labels to decide whether the type may be used for preliminary
 * payment, prepay, paying at the waiter, donations or a given product category. They also build
 * its cheque and GUI captions. Most checks inspect BaseType rather than the type itself. Cash and
 * card checks go through GetExternalFiscalPaymentTypeGroup, whose non-Default value takes
 * precedence over PaymentGroup. Several methods read shared global state through
 * ServiceFactory.Instance for configuration, licensing, server entities and payment validation.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Common.Localization;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class PaymentTypeExtensions
    {
        /// <summary>
        /// Определяет, несовместимо ли <paramref name="paymentType"/> с продуктом <paramref name="product"/>.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <param name="product">Продукт.</param>
        /// <returns><b>true</b> если <paramref name="paymentType"/> несовместимо с <paramref name="product"/>; иначе - <b>false</b>.</returns>
        [PublicAPI]
        public static bool IsIncompatibleWithProduct(this IPaymentType paymentType, IProduct product)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            if (product == null)
                throw new ArgumentNullException("product");
            // Checks the product's Category, so a product is judged only by its category under the
            // rule in IsIncompatibleWithCategory.
            return IsIncompatibleWithCategory(paymentType, product.Category);
        }

        /// <summary>
        /// Определяет, несовместимо ли <paramref name="paymentType"/> с категорией продукта <paramref name="category"/>.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <param name="category">Категория продукта.</param>
        /// <returns><b>true</b> если <paramref name="paymentType"/> несовместимо с <paramref name="category"/>; иначе - <b>false</b>.</returns>
        [PublicAPI]
        public static bool IsIncompatibleWithCategory(this IPaymentType paymentType, IProductCategory category)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // A null CompatibleCategories means no restriction, so the type is compatible with
            // every category. Otherwise any category not in the list is incompatible; for example,
            // a list {A, B} and category C gives true.
            return paymentType.CompatibleCategories != null && !paymentType.CompatibleCategories.Contains(category);
        }

        /// <summary>
        /// Возвращает строку для печати в чеке.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <returns>Строка из <see cref="IPaymentType.ChequeCaption"/>, если она не пуста, иначе - <see cref="IPaymentType.Name"/>.</returns>
        public static string GetChequeDisplayName(this IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            // A caption that is null, empty or only whitespace falls back to Name.
            return !paymentType.ChequeCaption.IsNullOrWhiteSpace() ? paymentType.ChequeCaption : paymentType.Name;
        }

        public static string GetNameForCheque(this IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            string chequeDisplayName = paymentType.GetChequeDisplayName();
            // Card types have their display name put through string.Format with the localized
            // CardPattern; all other types print the display name as is.
            return paymentType.IsCard() ? string.Format(ChequeLocalResources.CardPattern, chequeDisplayName) : chequeDisplayName;
        }

        public static string GetNameWithCurrency(this IPaymentType paymentType, IAdditionalCurrency additionalCurrency)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            // The currency is added only when a currency is given and its ShowCurrency is set. In
            // both branches the payment type itself is shown through its ToString.
            return (additionalCurrency != null) && additionalCurrency.ShowCurrency
                       ? string.Format(PaymentPageLocalResources.PaymentTypeAndCurrencyFormat, paymentType, additionalCurrency.ShortNameForGui)
                       : paymentType.ToString();
        }

        /// <summary>
        /// Определяет, допустимо ли предварительное проведение <paramref name="paymentType"/>.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <returns><b>true</b> если допустимо <paramref name="paymentType"/>; иначе - <b>false</b>.</returns>
        public static bool IsPreliminaryPaymentAllowed(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // Every check below classifies BaseType, not the derived type passed in.
            var baseType = paymentType.BaseType;

            // The checks run in a fixed order. Cash is allowed at once, so a cash base type never
            // reaches the write-off or payment-system rules.
            if (baseType.IsCash())
                return true;
            if (baseType.PaymentGroup == PaymentGroup.WRITEOFF)
            {
                var writeoffPaymentType = baseType as IWriteoffPaymentType;
                // A write-off is allowed only when its base type implements IWriteoffPaymentType
                // and needs no Authorization. A write-off group base type without that interface
                // gives false.
                return writeoffPaymentType != null && writeoffPaymentType.Authorization == null;
            }
            // Voucher, credit and external base types are allowed no matter which payment system
            // they have.
            if (baseType is IVoucherPaymentType || baseType is ICreditPaymentType || baseType is IExternalPaymentType)
                return true;
            var nonCashPaymentType = baseType as INonCashPaymentType;
            if (nonCashPaymentType == null)
                return false;
            var paymentSystem = nonCashPaymentType.PaymentSystem;
            // A card with no payment system is allowed. A non-cash type that is not a card and has
            // no payment system is rejected by the next check.
            if (baseType.IsCard() && paymentSystem == null)
                return true;
            if (paymentSystem == null)
                return false;
            // Only these payment systems allow preliminary payment; any other integrated system
            // falls through to false.
            if (paymentSystem.IsWeldelix() || paymentSystem.IsBraratroCard5() || paymentSystem.IsBraratroCard51() ||
                paymentSystem.IsSbrf() || paymentSystem.IsSmartSale() || paymentSystem.IsTrpos() || paymentSystem.IsUcs())
                return true;
            return false;
        }

        public static bool IsPrepayAllowed(this IPaymentType paymentType)
        {
            // Prepay is limited to cash, card and non-cash groups, and the two Braratro card
            // systems are excluded even inside those groups.
            return paymentType.PaymentGroup.In(PaymentGroup.CASH, PaymentGroup.CARD, PaymentGroup.NON_CASH)
                   && !paymentType.IsBraratroCard5()
                   && !paymentType.IsBraratroCard51();
        }

        public static bool ZeroPreliminaryPaymentAllowed(this IPaymentType paymentType)
        {
            // Only base types whose non-cash payment system is Weldelix allow a zero preliminary
            // payment.
            return paymentType.IsWeldelix();
        }

        public static bool IsBraratroCard5(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            var baseType = paymentType.BaseType as INonCashPaymentType;
            // This checks the payment system on the base type, unlike IsBraratroCard51, which
            // checks the base type's interface.
            return baseType != null && baseType.PaymentSystem != null && baseType.PaymentSystem.IsBraratroCard5();
        }

        public static bool IsBraratroCard51(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            return paymentType.BaseType is IBraratroCard51PaymentType;
        }

        public static bool IsWeldelix(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            var baseType = paymentType.BaseType as INonCashPaymentType;
            return baseType != null && baseType.PaymentSystem != null && baseType.PaymentSystem.IsWeldelix();
        }

        public static bool IsPayOnWaiterAllowed(this IPaymentType paymentType, bool ignorePaymentSystemExistence = false)
        {
            // The payment service must first accept the type for orders. After that, cash passes,
            // and otherwise only a non-integrated card passes; ignorePaymentSystemExistence also
            // lets cards that have a payment system pass.
            if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType))
                return false;
            if (paymentType.IsCash())
                return true;
            return paymentType.IsNonIntegratedCard(ignorePaymentSystemExistence);
        }

        public static bool CanBeExternalProcessed(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // Both conditions are needed: the type must be externally creatable and its processing
            // must not be INTERNAL.
            return paymentType.CanBeCreatedExternally && paymentType.PaymentProcessingType != PaymentProcessingType.INTERNAL;
        }

        /// <summary>
        /// Определяет, можно ли выбрать <paramref name="paymentType"/> вручную в интерфейсе оплаты.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <returns><b>true</b> если <paramref name="paymentType"/> можно выбрать; иначе - <b>false</b>.</returns>
        public static bool IsAvailableForSelection(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // Only EXTERNAL processing hides the type; every other processing type can be chosen.
            return paymentType.PaymentProcessingType != PaymentProcessingType.EXTERNAL;
        }

        public static bool IsCategorisedPaymentAsDiscount(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // True only for discount types that also have a category restriction list.
            return paymentType.IsDiscount() && paymentType.CompatibleCategories != null;
        }

        public static bool IsCash(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // Any non-Default external fiscal group rules out cash, even when PaymentGroup is
            // CASH.
            return paymentType.GetExternalFiscalPaymentTypeGroup() == ExternalFiscalPaymentTypeGroup.Default
                   && paymentType.PaymentGroup == PaymentGroup.CASH;
        }

        public static bool IsCard(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            var fiscalGroup = paymentType.GetExternalFiscalPaymentTypeGroup();
            // With a Default fiscal group, PaymentGroup decides; otherwise only the external group
            // does. For example, PaymentGroup CASH with external group Card gives true, and
            // PaymentGroup CARD with external group NonCash gives false.
            return fiscalGroup == ExternalFiscalPaymentTypeGroup.Default
                       ? paymentType.PaymentGroup == PaymentGroup.CARD
                       : fiscalGroup == ExternalFiscalPaymentTypeGroup.Card;
        }

        /// <summary>
        /// Возвращает категорию денежного потока для предварительного проведения платежей выбранным <paramref name="paymentType"/>.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <returns>Категория потока.</returns>
        public static ICashFlowCategory GetPrepayCashFlowCategory(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // The first non-null value wins: the cafe setup's prepay category, then the type's own
            // CashFlowCategory, then the predefined prepay category looked up by its GUID.
            return ServiceFactory.Instance.Config.CafeSetup.Instance.PrepayCashFlowCategory
                   ?? paymentType.CashFlowCategory
                   ?? ServiceFactory.Instance.ServerEntities.Get<ICashFlowCategory>(PredefinedGuids.CASHFLOW_CATEGORY_PREPAY_GUID.Id);
        }

        public static bool IsMultipleItemsSupported(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // Cards as judged by IsCard, plus types whose external fiscal group is NonCash.
            return paymentType.IsCard()
                   || paymentType.GetExternalFiscalPaymentTypeGroup() == ExternalFiscalPaymentTypeGroup.NonCash;
        }

        public static bool IsDiscount(this IPaymentType paymentType)
        {
            // Either flag alone makes the type a discount.
            return paymentType.ProcessAsDiscount || paymentType.FiscalizeAsDiscount;
        }

        public static PaymentGroup GetExternalPaymentGroup(this IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // A Card or NonCash external fiscal group overrides the type's own PaymentGroup; any
            // other value keeps PaymentGroup.
            switch (paymentType.GetExternalFiscalPaymentTypeGroup())
            {
                case ExternalFiscalPaymentTypeGroup.Card:
                    return PaymentGroup.CARD;
                case ExternalFiscalPaymentTypeGroup.NonCash:
                    return PaymentGroup.NON_CASH;
                default:
                    return paymentType.PaymentGroup;
            }
        }

        public static bool IsDonationAvailableFor(this IPaymentType paymentType, IBaseOrder order)
        {
            // True when at least one donation type available for the order returns a non-null
            // account for this payment type.
            return BaseOrderExtensions.GetAvailableDonationTypes(order, false).Any(x => x.TryGetAccountFor(paymentType, false) != null);
        }

        public static bool IsNonIntegratedCard(this IPaymentType paymentType, bool ignorePaymentSystemExistence = false)
        {
            // Unlike most checks here, this casts the given type itself rather than its BaseType.
            // The card test then follows IsCard's fiscal group rules.
            var nonCashPaymentType = paymentType as INonCashPaymentType;
            return nonCashPaymentType != null && nonCashPaymentType.IsCard() && (ignorePaymentSystemExistence || nonCashPaymentType.PaymentSystem == null);
        }

        public static bool IsDonationByCardAvailableFor(this IPaymentType paymentType, IBaseOrder order)
        {
            // An external base type, together with license module 21110501 being present, makes
            // the card check ignore whether a payment system is set.
            var isLinkExternalProcessing = paymentType.BaseType is IExternalPaymentType && ServiceFactory.Instance.License.IsModulePresent(21110501);
            // All three must hold, including that the order is paid as a whole rather than split.
            return IsDonationAvailableFor(paymentType, order) && IsNonIntegratedCard(paymentType, isLinkExternalProcessing)
                   && order.PaymentSplitMode == PaymentSplitMode.WholeOrder;
        }
    }
}
