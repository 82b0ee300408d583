using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
    /// <summary>
    /// Скидка, которая высчитывает процент округления чека до заданного уровня.
    /// Целевая сумма указывается вручну в параметре discountAmount в операции ApplyDiscount.
    /// Дальше дисконты на блюдах уменьшаются на определённый процент до тех пор, пока сумма заказа
    /// не станет равна необходимой для округления.
    /// </summary>
    public sealed class RoundSumDiscountItem : CorrectionDiscountItemBase, IRoundSumDiscountItem
    {
        private RoundSumDiscountItem()
        {
        }

        public RoundSumDiscountItem(IServiceFeeDiscountType type, DiscountSource source, IAuthData authData, IProduct service)
            : base(type, source, authData, service)
        {
            // Checks the Service property set by the base, not the argument.
            if (Service == null)
            {
                throw new ArgumentNullException("Service");
            }
        }

        /// <summary>
        /// Applies the sums already computed for each entry; null is rejected.
        /// </summary>
        public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
        {
            if (discountSums == null)
            {
                throw new ArgumentNullException("discountSums");
            }

            return new AppliedRoundSumDiscountItem(this, discountSums, Service);
        }

        protected override DiscountItem CreateInstance()
        {
            return new RoundSumDiscountItem();
        }
    }
}
