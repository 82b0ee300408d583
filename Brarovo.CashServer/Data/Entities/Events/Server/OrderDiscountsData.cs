/*
 * Maps discounts applied to an order onto RMS discount types and turns them into per-item discount
 * sums or discount events. The constructor pairs each applied discount with an RMS type taken from
 * the payment's Discount and Increase corrections, and loads combo-related types only when
 * anyCombo is set. GetDiscountsSumsFor and GetDiscountEventsFor then read this state for one item
 * sale, scaling sums by the sign of the dish amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.Events.Server
{
	/// <summary>
	/// Вспомогательный тип содержащий дополнительную сущность, формируемую на основе события платежа для отправки в РМС
	/// </summary>
	public sealed class OrderDiscountsData
	{
		/// <summary>
		/// Stays null when the payment has neither Discount nor Increase; both getters treat null
		/// as "no ordinary discounts".
		/// </summary>
		private readonly IReadOnlyCollection<AppliedDiscountWithType> discounts;
		/// <summary>
		/// Set only when anyCombo is true and BraratroCard51 settings have a discounts mapping;
		/// otherwise null.
		/// </summary>
		private readonly Cache<Guid, DiscountCardType> braratroCardProgramToRmsDiscountsMapping;
		private readonly DiscountCardType braratroCardDefaultDiscount;
		private readonly DiscountType rmsComboDiscountType;

		/// <summary>
		/// Applied discount with its resolved RMS type and its non-zero sums keyed by order entry
		/// id.
		/// </summary>
		private struct AppliedDiscountWithType
		{
			public AppliedDiscountWithType(DiscountType rmsType, IAppliedDiscountItem appliedDiscount)
			{
				if (rmsType == null)
					throw new ArgumentNullException("rmsType");
				if (appliedDiscount == null)
					throw new ArgumentNullException("appliedDiscount");

				RmsType = rmsType;
				DiscountItem = appliedDiscount.Discount;
				DiscountSums = appliedDiscount.GetNonZeroDiscountSumsByOrderEntry();
			}

			public DiscountType RmsType { get; }

			public IDiscountItem DiscountItem { get; }

			public IReadOnlyDictionary<Guid, decimal> DiscountSums { get; }
		}

		/// <summary>
		/// Создаёт <see cref="OrderDiscountsData"/> на основе платежа, отправляемого в РМС
		/// </summary>
		public OrderDiscountsData(Brarovo.Data.OrderPaymentEvent paymentEvent, IEnumerable<IAppliedDiscountItem> appliedDiscountItems, bool anyCombo)
		{
			if (paymentEvent == null)
				throw new ArgumentNullException("paymentEvent");
			if (appliedDiscountItems == null)
				throw new ArgumentNullException("appliedDiscountItems");

			if (anyCombo)
			{
				var braratroCardDiscountsMapping = ServiceFactory.Instance.BraratroCard51.Settings?.DiscountsMapping;
				if (braratroCardDiscountsMapping != null)
				{
					braratroCardProgramToRmsDiscountsMapping = new Cache<Guid, DiscountCardType>(id => ((IRmsCompatible<DiscountCardType>) braratroCardDiscountsMapping.GetOrDefault(id))?.ConvertTo());
				}
				// Single() throws unless exactly one default BraratroCard51 card discount type
				// exists, so combo payments need that entity.
				braratroCardDefaultDiscount = ((IRmsCompatible<DiscountCardType>)ServiceFactory.Instance.ServerEntities.GetAll<ICardDiscountType>(p => p.IsDefaultBraratroCard51()).Single()).ConvertTo();
				rmsComboDiscountType =
					ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(PredefinedGuids.DISCOUNT_TYPE_COMBO.Id)?.RmsDiscountType;
			}

			// Exits after the combo fields are set, leaving discounts null.
			if (paymentEvent.Discount == null && paymentEvent.Increase == null)
				return;

			// A MultiDiscount is flattened into its parts, and all corrections are grouped by RMS
			// type id so applied discounts can look up their candidates.
			var rmsDiscountTypes = GetRmsDiscounts(paymentEvent.Discount)
				.Concat(GetRmsDiscounts(paymentEvent.Increase))
				.GroupBy(e => e.Type.Id)
				.ToDictionary(
					g => g.Key,
					g => (IReadOnlyCollection<OrderSumCorrection>) g.ToList());

			discounts = appliedDiscountItems.Select(
				item =>
				{
					// The indexer throws if no correction in the payment has this discount's type
					// id.
					IReadOnlyCollection<OrderSumCorrection> rmsCandidates = rmsDiscountTypes[item.Discount.Type.Id];

					// One candidate is taken directly. With several, the first whose local name
					// equals the discount type name is used, and First throws if none matches.
					return new AppliedDiscountWithType(
						(rmsCandidates.Count == 1
								? rmsCandidates.Single()
								: rmsCandidates.First(rmsCandidate => rmsCandidate.Type.NameLocal == item.Discount.Type.Name))
							.Type,
						item);
				}).ToList();
		}

		private static IEnumerable<OrderSumCorrection> GetRmsDiscounts(OrderSumCorrection discount)
		{
			if (discount == null)
				return Enumerable.Empty<OrderSumCorrection>();

			var multiDiscount = discount as MultiDiscount;
			return multiDiscount == null
				? discount.AsSequence()
				: multiDiscount.Discounts;
		}

		/// <summary>
		/// Возвращает данные о скидках на одну позицию заказа. null если позиция не облагается скидкой.
		/// </summary>
		public DiscountSums GetDiscountsSumsFor(ItemSaleEvent saleEvent)
		{
			//если соб не сделано (учеть заказ, а оплачен другой),
			//то скидок быть не должно
			if (saleEvent.DishOrderEntryId == Guid.Empty)
				return null;

			// Reaching here with a non-empty entry id but null discounts means the payment carried
			// no corrections.
			if (discounts == null)
				return null;

			// Sign of the dish amount: 1 for a sale, -1 for a return, 0 for zero quantity. For
			// example, a 15 discount on amount -2 is stored as -15.
			var stornoRatio = Math.Sign(saleEvent.DishAmount);
			var res = new DiscountSums();

			foreach (var discount in discounts)
			{
				decimal discountSum;
				if (discount.DiscountSums.TryGetValue(saleEvent.DishOrderEntryId, out discountSum))
					res.Sums[discount.RmsType] = discountSum * stornoRatio;
			}

			return res;
		}

		/// <summary>
		/// Возвращает список событий на применение скидки
		/// </summary>
		public IEnumerable<ItemSaleEventDiscount> GetDiscountEventsFor(ItemSaleEvent saleEvent)
		{
			if (saleEvent == null)
				throw new ArgumentNullException("saleEvent");

			//если соб не сделано (учеть заказ, а оплачен другой),
			//то скидок быть не должно
			if (saleEvent.DishOrderEntryId == Guid.Empty)
				yield break;

			// With no discounts the method continues only for combo items.
			if (discounts == null && saleEvent.ComboId == Guid.Empty)
				yield break;

			// RMS type mapped from the item's combo program; null when no mapping was loaded.
			DiscountType comboDiscountType = braratroCardProgramToRmsDiscountsMapping?[saleEvent.ComboProgramId];
			var stornoRatio = Math.Sign(saleEvent.DishAmount);

			//генерируем события на применение скидок
			if (discounts != null)
			{
				foreach (var discount in discounts)
				{
					decimal discountSum;
					var orderEntryId = saleEvent.DishOrderEntryId;

					if (discount.DiscountSums.TryGetValue(orderEntryId, out discountSum))
					{
						// Marked as combo only for combo items whose combo type is still pending
						// or whose discount is a BraratroCard51 one.
						var isCombo = saleEvent.ComboId != Guid.Empty && (comboDiscountType != null || discount.DiscountItem.Type.IsBraratroCard51());
						// Clearing the pending combo type here stops the zero-sum combo event
						// further down from being emitted twice.
						if (comboDiscountType?.Id == discount.RmsType.Id)
						{
							//используем комбинированную скидку,
							//отдельное событие применения скидки от таски оплаты отправлять не нужно
							comboDiscountType = null;
						}

						// The raw discountSum is passed on; CreateDiscountEvent applies the sign
						// itself.
						var amount = GetDiscountAmount(saleEvent.DishOrderEntryId, discount.DiscountItem, saleEvent.DishAmount, stornoRatio);

						yield return CreateDiscountEvent(saleEvent, discountSum, amount, discount.RmsType, stornoRatio, isCombo);
					}
				}
			}

			//применяем "комбинированную" скидку в случае если позиция
			//привязана к комбинированной скидке и она была не использована
			var anyNonComboDiscountForCurrentItem = discounts == null ||
			                                        !discounts.Any(
				                                        d =>
					                                        d.DiscountItem.Type.IsBraratroCard51() &&
					                                        d.DiscountSums.ContainsKey(saleEvent.DishOrderEntryId));

			// The fallback combo type is chosen only when no BraratroCard51 discount covers this
			// entry and the item belongs to a combo program; RMS combos prefer the predefined
			// combo type.
			if (comboDiscountType == null && anyNonComboDiscountForCurrentItem && saleEvent.ComboProgramId != Guid.Empty)
			{
				comboDiscountType = saleEvent.IsRmsCombo
					? rmsComboDiscountType ?? braratroCardDefaultDiscount
					: braratroCardDefaultDiscount;
			}

			//========= "Комбинированная" скидка =============
			if (comboDiscountType != null)
			{
				// The combo event carries no sum, only the full dish amount.
				yield return CreateDiscountEvent(saleEvent, 0, saleEvent.DishAmount, comboDiscountType, stornoRatio, true);
			}
		}

		private static ItemSaleEventDiscount CreateDiscountEvent(ItemSaleEvent saleEvent, decimal discountSum, decimal amount, DiscountType discountType, decimal stornoRatio, bool isCombo)
		{
			// A sum >= 0 fills positiveSum and a negative one fills negativeSum. For example, -10
			// on a sale gives negativeSum 10 and positiveSum 0.
			var isAdd = discountSum >= 0;
			var negativeSum = isAdd ? 0 : -discountSum * stornoRatio;
			var positiveSum = isAdd ? discountSum * stornoRatio : 0;
			// Combo events reuse ComboId, so all items of one combo share a discount id; other
			// events get a new id.
			var discountId = isCombo ? saleEvent.ComboId : Guid.NewGuid();
			var discountEvent = new ItemSaleEventDiscount(Guid.NewGuid(), saleEvent.Id, saleEvent.Date,
				discountId, discountType, positiveSum, negativeSum, amount, isAdd,
				isCombo ? saleEvent.ComboAmount : 0);
			if (isCombo)
			{
				discountEvent.ComboId = saleEvent.ComboProgramId;
				// For RMS combos the names are left null and only ids and size are sent.
				discountEvent.ComboName = saleEvent.IsRmsCombo ? null : saleEvent.ComboName;
				discountEvent.ComboGroupId = saleEvent.ComboGroupId;
				discountEvent.ComboGroupName = saleEvent.IsRmsCombo ? null : saleEvent.ComboGroupName;
				discountEvent.ComboSize = saleEvent.ComboSizeId.HasValue
				    ? new Brarovo.Data.ProductSize { Id = saleEvent.ComboSizeId.Value }
				    : null;
			}
			return discountEvent;
		}

		/// <summary>
		/// defaultAmount is the already signed dish amount, so only amounts taken from the discount
		/// are multiplied by stornoRatio. For example, a selective amount of 1 on a return becomes
		/// -1.
		/// </summary>
		private static decimal GetDiscountAmount(Guid orderEntryId, IDiscountItem discount, decimal defaultAmount, decimal stornoRatio)
		{
			//кол-во применения скидки на позицию
			if (discount is BraratroCardDiscountItem)
			{
				var braratroCardDiscount = (BraratroCardDiscountItem)discount;

				decimal amount;
				if (braratroCardDiscount.SelectiveAmounts == null || !braratroCardDiscount.SelectiveAmounts.TryGetValue(orderEntryId, out amount))
					return defaultAmount;
				return amount * stornoRatio;
			}
			if (discount is PaymentDiscountItem)
			{
				var paymentDiscount = (PaymentDiscountItem)discount;

				DiscountSumAndAmount amount;
				if (paymentDiscount.DiscountSums == null || !paymentDiscount.DiscountSums.TryGetValue(orderEntryId, out amount))
					return defaultAmount;
				return amount.DiscountAmount * stornoRatio;
			}
			return defaultAmount;
		}
	}
}
