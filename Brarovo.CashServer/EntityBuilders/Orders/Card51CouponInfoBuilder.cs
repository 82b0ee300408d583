/*
 * Builds a Card51 coupon record from a series, a number and an applied flag, and keeps the built
 * ICard51CouponInfo in a private cache. Setters skip unchanged values and otherwise call
 * Invalidate, which drops the cache and forwards to Parent. ToCard51CouponInfo returns the cached
 * record or creates and stores a new one.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Data.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    internal sealed class Card51CouponInfoBuilder : ICard51CouponInfoBuilder
    {
        private string series;

        public string Series
        {
            get { return series; }
            set
            {
                // Strings compare by value here, so assigning an equal string held in a different
                // instance does not invalidate.
                if (series == value)
                {
                    return;
                }
                series = value;

                Invalidate();
            }
        }

        private string number;

        public string Number
        {
            get { return number; }
            set
            {
                if (number == value)
                {
                    return;
                }
                number = value;

                Invalidate();
            }
        }

        private bool applied;

        public bool Applied
        {
            get { return applied; }
            set
            {
                if (applied == value)
                {
                    return;
                }
                applied = value;

                Invalidate();
            }
        }

        /// <summary>
        /// Null means the record must be rebuilt; ToCard51CouponInfo sets it, as does the copying
        /// constructor when its source is not a builder.
        /// </summary>
        private ICard51CouponInfo card51CouponInfo;

        /// <summary>
        /// Starts with a null series and number, applied false and no cached record.
        /// </summary>
        public Card51CouponInfoBuilder()
        {
        }

        public Card51CouponInfoBuilder(ICard51CouponInfo card51CouponInfo)
        {
            if (card51CouponInfo == null)
            {
                throw new ArgumentNullException("card51CouponInfo");
            }

            // A finished record is reused as the cached result unchanged, while a source that is
            // itself a builder is never returned, so a new record is built on the first request.
            if (!(card51CouponInfo is IEntityBuilder))
            {
                this.card51CouponInfo = card51CouponInfo;
            }

            series = card51CouponInfo.Series;
            number = card51CouponInfo.Number;
            applied = card51CouponInfo.Applied;
        }

        /// <summary>
        /// Fields are written directly, so the parent is not invalidated here; the cached record is dropped.
        /// </summary>
        public void Update(ICard51CouponInfo card51CouponInfo)
        {
            if (card51CouponInfo == null)
            {
                throw new ArgumentNullException("card51CouponInfo");
            }

            series = card51CouponInfo.Series;
            number = card51CouponInfo.Number;
            applied = card51CouponInfo.Applied;
            this.card51CouponInfo = null;
        }

        #region Implementation of IDescendantEntityBuilder

        public IEntityBuilder Parent { set; get; }

        #endregion

        #region Implementation of IEntityBuilder

        public void Invalidate()
        {
            if (card51CouponInfo != null)
            {
                card51CouponInfo = null;
            }

            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        #endregion

        #region Implementation of IItemBuilder<out ICard51CouponInfo>

        /// <summary>
        /// Example: after Number is set to a new value the cache is null, so this call creates a
        /// record from the current series, the new number and the applied flag, then returns that
        /// same record until the next change.
        /// </summary>
        public ICard51CouponInfo ToCard51CouponInfo()
        {
            return card51CouponInfo ?? (card51CouponInfo = new Card51CouponInfo(Series, Number, Applied));
        }

        #endregion
    }
}
