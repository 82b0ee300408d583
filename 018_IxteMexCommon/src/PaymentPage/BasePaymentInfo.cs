/*
 * Base of the payment page entries: each entry carries a display name, delete and edit
 * permissions, an optional sum, and external and selected flags that default to false. Static
 * factory methods pick the subclass and the localized format string for each kind of entry, so
 * callers get a BasePaymentInfo without naming the concrete type. The subclasses that wrap a
 * payment item build their name through GetPaymentInfoName before passing it to this constructor,
 * while the bonus entry takes its name from the bonus item.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Localization;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.PaymentPage
{
    public abstract class BasePaymentInfo
    {
        [NotNull]
        private readonly string name;

        private readonly bool allowDelete;

        private readonly bool allowEdit;

        /// <summary>
        /// Sum may be null; the bonus entry always reports null instead of an amount.
        /// </summary>
        [CanBeNull]
        public abstract Decimal? Sum { get; }

        protected BasePaymentInfo([NotNull] string name, bool allowDelete, bool allowEdit)
        {
            this.name = name;
            this.allowDelete = allowDelete;
            this.allowEdit = allowEdit;
        }

        [NotNull]
        public string Name
        {
            get { return name; }
        }

        public bool AllowDelete
        {
            get { return allowDelete; }
        }

        public bool AllowEdit
        {
            get { return allowEdit; }
        }

        public virtual bool IsExternal
        {
            get { return false; }
        }

        public virtual bool Selected
        {
            get { return false; }
        }

        [NotNull]
        protected static string GetPaymentInfoName(IPaymentItem item, [NotNull] string formatString)
        {
            // Fills the format string's placeholders in order: {0} the payment type with currency
            // name, {1} the item's special payment info, {2} the local name of the type's payment
            // group; string.Format ignores any argument the format does not use.
            return string.Format(formatString, item.GetPaymentTypeWithCurrencyName(), item.GetSpecialPaymentInfo(), item.Type.PaymentGroup.GetLocalName());
        }

        [NotNull]
        public static BasePaymentInfo GetPayment([NotNull] IPaymentItem item, bool selected)
        {
            // The selected flag is passed through to PaymentInfo, and only that subclass reports
            // it through Selected.
            return new PaymentInfo(item, PaymentPageLocalResources.PaymentItemWrapperFormat, selected);
        }

        [NotNull]
        public static BasePaymentInfo GetExternalNonProcessed([NotNull] IPaymentItem item)
        {
            return new ExternalNonProcessedPaymentInfo(item, PaymentPageLocalResources.ExternalPaymentItemWrapperFormat);
        }

        [NotNull]
        public static BasePaymentInfo GetExternalProcessed([NotNull] IPaymentItem item)
        {
            return new ExternalProcessedPaymentInfo(item, PaymentPageLocalResources.ExternalProcessedPaymentItemWrapperFormat);
        }

        [NotNull]
        public static BasePaymentInfo GetPreliminary([NotNull] IPaymentItem item)
        {
            return new PreliminaryInfo(item, PaymentPageLocalResources.PreliminaryPaymentItemWrapperFormat);
        }

        [NotNull]
        public static BasePaymentInfo GetBonus([NotNull] BaseBonusItem item)
        {
            return new BonusInfo(item);
        }

        [NotNull]
        public static BasePaymentInfo GetPrepay([NotNull] IPaymentItem item)
        {
            return new PrepayInfo(item, PaymentPageLocalResources.PrepaymentItemWrapperFormat);
        }

        [NotNull]
        public static BasePaymentInfo GetAutomatic([NotNull] IPaymentItem item)
        {
            return new AutomaticPaymentInfo(item, PaymentPageLocalResources.AutomaticPaymentItemWrapperFormat);
        }
    }
}
