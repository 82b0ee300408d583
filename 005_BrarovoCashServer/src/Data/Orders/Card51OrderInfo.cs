/*
 * Holds, in read-only fields, the Card51 state of one order: authorization data, a coupon, the ids
 * of manually applied conditions, a fixed-discount flag and a map from id to dynamic discount
 * amount. The public constructor copies the incoming collections, so later changes by the caller
 * do not reach this object, and it turns a null discount map into an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    internal sealed class Card51OrderInfo : ICard51OrderInfo
    {
        public AuthorizationData AuthorizationData { get { return authorizationData; } }

        public ICard51CouponInfo Coupon { get { return coupon; } }
        
        public bool HasFixedDiscounts { get { return hasFixedDiscounts; } }

        public Dictionary<Guid, decimal> DynamicDiscounts { get { return dynamicDiscounts; } }

        /// <summary>
        /// The Array.Empty initializer keeps this list non-null when the object comes from the
        /// private parameterless constructor, which assigns nothing.
        /// </summary>
        [DefaultCollectionItemType(typeof(Guid))]
        private readonly IReadOnlyList<Guid> appliedManualConditions = Array.Empty<Guid>();

        public IReadOnlyList<Guid> AppliedManualConditions { get { return appliedManualConditions; } }


        private readonly AuthorizationData authorizationData;
        
        [DefaultType(typeof(Card51CouponInfo))]
        private readonly ICard51CouponInfo coupon;

        private readonly bool hasFixedDiscounts;

        /// <summary>
        /// Not initialized inline, so it stays null on the parameterless path; the public
        /// constructor always sets it.
        /// </summary>
        private readonly Dictionary<Guid, decimal> dynamicDiscounts;

        private Card51OrderInfo()
        {
        }

        public Card51OrderInfo(AuthorizationData authorizationData,
                               ICard51CouponInfo coupon,
                               IEnumerable<Guid> appliedManualConditions,
                               bool hasFixedDiscounts,
                               Dictionary<Guid, decimal> dynamicDiscounts)
        {
            if (appliedManualConditions == null) throw new ArgumentNullException("appliedManualConditions");
            if (appliedManualConditions.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "appliedManualConditions");

            this.authorizationData = authorizationData;
            this.coupon = coupon;
            // ToList stores a private snapshot, so later changes to the caller's sequence are not
            // seen.
            this.appliedManualConditions = appliedManualConditions.ToList();
            this.hasFixedDiscounts = hasFixedDiscounts;
            // A null map becomes an empty dictionary, so readers of DynamicDiscounts need no null
            // check; a non-null map is copied, e.g. a caller's {g1: 10} stays 10 here even if the
            // caller later changes its own entry.
            this.dynamicDiscounts = dynamicDiscounts == null
                                        ? new Dictionary<Guid, decimal>()
                                        : new Dictionary<Guid, decimal>(dynamicDiscounts);
        }
    }
}
