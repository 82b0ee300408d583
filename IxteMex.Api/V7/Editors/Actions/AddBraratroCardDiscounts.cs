/*
 * Applies loyalty-point discounts to an order as one edit action. The action is checked for null
 * arguments first, then resolved against the session's cached entities. Resolving goes through
 * `EditSessionWriter.GetOrder`, so an order created earlier in the same session is used. After
 * validation, `Apply` groups the discounts by the discount type each campaign maps to. It adds one
 * discount item per type and records the order as changed for later saving.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.V7.Editors;

namespace IxteMex.Api.V7.Editors.Actions
{
	/// <summary>
	/// Скидки за баллы по программе лояльности «braratroCard 5.1»
	/// </summary>
	[Serializable]
	internal sealed class AddBraratroCardDiscounts : IEditActionBase
	{
		#region Контракт

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		public IReadOnlyCollection<BraratroCardDiscount> Discounts { get; set; }

		public IOrderStub Order { get; set; }

		#endregion Контракт

		#region IEditActionBase Members

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an order that already exists as an entity has an id to lock, so a new-order
			// stub yields nothing.
			var orderId = (Order as IEntity)?.Id;
			if (orderId != null)
			{
				yield return orderId.Value;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield return Permission.CAN_INCREASE_AND_DISCOUNT;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Discounts == null)
			{
				throw new ArgumentNullException("AddBraratroCardDiscounts.Discounts");
			}

			if (Order == null)
			{
				throw new ArgumentNullException("AddBraratroCardDiscounts.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
		{
			var discounts = Discounts;

			// т.к. order нужен в том числе для пересчета блюд, внутри CheckArguments мы должны переопределить order
			// для этого используется функция [GetOrder]
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
			// Validation must run on the resolved order, after `GetOrder` and before `Apply`
			// changes it.
			CheckArguments(discounts, order, context);

			Apply(discounts, order, context);

			// Регистрируем изменения в кэше, чтобы сохранить их позже
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
		{
			if (Order is INewEntityStub)
			{
				// A new stub is checked against the session and action numbers, and an existing
				// one is checked as an `IBaseOrderEntity`.
				var orderStub = (NewEntityStub)Order;
				EditSessionWriter.CheckNewEntityStub(orderStub, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}
		#endregion

		#region Methods

		private static void Apply(IReadOnlyCollection<BraratroCardDiscount> discountsByMarketingCampaign, IBaseOrderBuilder order,
			SessionContext context)
		{
			// тип скидки - скидка за баллы по программе лояльности «braratroCard 5.1»
			var defaultDiscountType = ServiceFactory.Instance.ServerEntities
				.GetAll<ICardDiscountType>()
				.Single(p => p.IsDefaultBraratroCard51());

			var braratroCard51Settings = ServiceFactory.Instance.BraratroCard51.Settings;
			// The group key is the discount type mapped to the campaign id. It falls back to the
			// default type when the settings are null or the campaign has no mapping, so several
			// campaigns can share one group.
			foreach (var discountByMarketingCampaign in discountsByMarketingCampaign
				.GroupBy(discount => braratroCard51Settings?.DiscountsMapping.GetOrDefault(discount.MarketingCampaignId, defaultDiscountType) ?? defaultDiscountType))
			{
				// Item discounts from every campaign in this group are pooled per order item, so
				// two campaigns that discount the same item are summed together.
				var discounts = discountByMarketingCampaign
					.SelectMany(p => p.Discounts)
					.GroupBy(o => o.OrderItemId);

				// The inner join keeps only item ids found among the order items and their
				// children, and other ids are dropped. For example, sums 10.004 and 5 on one item
				// give 15.004, which is then rounded for the currency.
				var orderEntries = discounts.Join(order.Items.WithIncludedChildren(),
					entryDiscounts => entryDiscounts.Key,
					entry => entry.Id,
					(entryDiscounts, entry) => new
					{
						OrderEntry = entry,
						DiscountSum = entryDiscounts.Sum(i => i.Sum).CurrencySpecificMoneyRound(),
						DiscountAmount = entryDiscounts.Sum(i => i.Amount)
					})
					.ToList();

				// If no discounted item matched, no discount item is created for this type.
				if (orderEntries.IsEmpty())
				{
					continue;
				}

				var discountSumByEntry = orderEntries.ToDictionary(x => x.OrderEntry.Id, x => x.DiscountSum);
				// An amount is recorded only when it differs from the entry's own amount.
				// Discounting 1 of 3 gives an entry here, while 3 of 3 gives none.
				var discountAmountByEntry = orderEntries.Where(x=> x.DiscountAmount != x.OrderEntry.Amount).ToDictionary(x => x.OrderEntry.Id, x => x.DiscountAmount);

				// The campaign name map is built from all the discounts, not only this group, and
				// `ToDictionary` throws if a campaign id repeats.
				var braratroCardDiscountItem = ServiceFactory.Instance.Discounts
					.CreateBraratroCardDiscountItem(discountByMarketingCampaign.Key, discountSumByEntry,
						discountAmountByEntry, discountsByMarketingCampaign.ToDictionary(d => d.MarketingCampaignId,
							d => d.MarketingCampaignName), DiscountSource.Plugin);

				EditSessionWriter.AddDiscountItem(order, braratroCardDiscountItem);
			}
		}


		/// <summary>
		/// Метод дополнительной проверки входных параметров. В некоторых случаях сервер может получить корректные данные,
		/// но их невозможно будет выполнить из-за конфликтов. В этом случае вызывается данный метод, который вызывает необходимые exceptions
		/// </summary>
		private void CheckArguments(IReadOnlyCollection<BraratroCardDiscount> discounts, IBaseOrderBuilder order, SessionContext context)
		{
			EditSessionWriter.BraratroCardIsEnabled();
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckCanAddBraratroCardDiscount(order, discounts);
		}

		public override string ToString()
		{
			// For the order, the id is shown when it is an entity, otherwise the stub's own text,
			// otherwise "null".
			return $"{GetType().Name}: Discounts=\"{Discounts}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}
		#endregion Methods
	}
}
