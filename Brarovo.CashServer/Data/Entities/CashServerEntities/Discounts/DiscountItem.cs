/*
 * Abstract base for discount items. It holds the discount type, source, auth data and the
 * apply-before-excluded-VAT flag, which starts from the type's setting. Clone is a template
 * method: CreateInstance supplies the concrete instance and SetFields copies fields down the
 * hierarchy. Equality and hashing rest on the type alone. CalculateDiscount is the shared
 * percent-of-cost helper for subclasses.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
    public abstract class DiscountItem : IDiscountItem, ICloneable
    {
        [DefaultType(typeof(CardDiscountType))]
        private IBaseDiscountType type;
        private DiscountSource source;
        [DefaultType(typeof(AuthData))]
        private IAuthData authData;

        /// <summary>
        /// Protected so that subclasses can replace the value taken from the type, as
        /// CorrectionDiscountItemBase does.
        /// </summary>
        protected bool applyBeforeExcludedVat;

        protected DiscountItem()
        {
        }

        protected DiscountItem(IBaseDiscountType type, DiscountSource source, IAuthData authData)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.type = type;
            this.source = source;
            this.authData = authData;
            // The flag is read once here, so a later change on the type does not reach this item.
            this.applyBeforeExcludedVat = this.type.ApplyBeforeExcludedVat;
        }

        public IBaseDiscountType Type
        {
            get
            {
                return this.type;
            }
        }

        public DiscountSource Source
        {
            get
            {
                return this.source;
            }
        }

        public IAuthData AuthData
        {
            get
            {
                return this.authData;
            }
        }

        public bool ApplyBeforeExcludedVat
        {
            get
            {
                return this.applyBeforeExcludedVat;
            }
        }

        /// <summary>
        /// At this level there is no payment item: this returns null, and GetDiscountPaymentItem
        /// throws NotSupportedException.
        /// </summary>
        public IPaymentItem TryGetDiscountPaymentItem()
        {
            return null;
        }

        public IPaymentItem GetDiscountPaymentItem()
        {
            throw new NotSupportedException(String.Format("Payment item supported only for {0} discount.", typeof(PaymentDiscountItem)));
        }

        public object Clone()
        {
            var clone = this.CreateInstance();

            this.SetFields(clone);

            return clone;
        }

        protected virtual void SetFields(DiscountItem clone)
        {
            // Fields are copied by reference; subclass overrides call this first and then copy
            // their own fields.
            clone.type = this.type;
            clone.source = this.source;
            clone.authData = this.authData;
            clone.applyBeforeExcludedVat = this.applyBeforeExcludedVat;
        }

        public bool Equals(IDiscountItem other)
        {
            // Compares only the types, whatever the runtime class of other.
            return this.Type.Equals(other.Type);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            var discount = obj as DiscountItem;
            if (discount == null)
            {
                return false;
            }

            // Requires the exact same runtime class, so instances of two different subclasses are
            // never equal here even with equal types.
            if (discount.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals(discount);
        }

        public override int GetHashCode()
        {
            // Uses the type alone, matching Equals, so equal items get equal hash codes.
            return this.type.GetHashCode();
        }

        public abstract decimal Calculate(IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime, DateTime prechequeTime, decimal entryCost,
            decimal discountSumLimit);

        public abstract IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums);

        protected abstract DiscountItem CreateInstance();

        /// <summary>
        /// A negative cost gives zero. Otherwise the percent share of the cost is rounded and
        /// capped at discountSumLimit: cost 250 and percent 10 give 25, and a limit of 20 returns
        /// 20.
        /// </summary>
        protected static decimal CalculateDiscount(decimal entryCost, decimal discountSumLimit, decimal discountPercent)
        {
            if (entryCost < decimal.Zero)
            {
                return decimal.Zero;
            }

            return Math.Min(CurrencyHelper.CurrencySpecificMoneyRound(entryCost * discountPercent / 100m, false), discountSumLimit);
        }
    }
}
