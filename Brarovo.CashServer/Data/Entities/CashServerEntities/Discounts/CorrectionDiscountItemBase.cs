/*
 * Base for correction discounts whose per-entry calculation is switched off: Calculate always
 * gives zero, period checks always pass, there is no card discount type, and the discount kind is
 * one shared flexible-sum kind. These members are sealed, so subclasses only choose the type,
 * source, auth data and service.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	/// <summary>
	/// Логика не изменяемой скидки, которая рассчитывается по "гибкой сумме"
	/// </summary>
	public abstract class CorrectionDiscountItemBase : SimpleDiscountItem
	{
		/// <summary>
		/// One shared instance with isDiscount true and no categories, so its IsCategorized is
		/// false.
		/// </summary>
		private static readonly IDiscountKind DiscountByFlexibleSum = new DiscountByFlexibleSum(true, null);

		protected CorrectionDiscountItemBase()
		{
		}

		protected CorrectionDiscountItemBase(IBaseDiscountType type, DiscountSource source, IAuthData authData, IProduct service)
			: base(type, source, authData, service)
		{
			// Runs after the base constructors and overrides any value they set for this flag.
			this.applyBeforeExcludedVat = false;
		}

		public sealed override ICardDiscountType CardDiscountType
		{
			get { return null; }
		}

		protected sealed override IDiscountKind DiscountKind
		{
			get { return DiscountByFlexibleSum; }
		}

		// ReSharper disable once UnusedParameter.Global
		public sealed override decimal Calculate(IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime, DateTime prechequeTime,
			decimal entryCost, decimal discountSumLimit)
		{
			return decimal.Zero;
		}

		protected sealed override bool CheckPeriodMatch(ICardDiscountType cardDiscountType, IRootOrderItem orderItem, DateTime printTime, DateTime prechequeTime)
		{
			return true;
		}
	}
}
