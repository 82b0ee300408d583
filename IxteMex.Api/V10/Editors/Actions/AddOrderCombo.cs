/*
 * Edit-session action that adds a combo to an order, tying existing cooking items of one guest to
 * combo groups. PreCheckArguments validates the raw stubs, and CheckEntityStubs validates the
 * stubs that refer to session-created or existing entities. WriteChanges resolves the stubs into
 * builders, then runs CheckArguments and the Apply method from the partial file, and stores the
 * result under the action index. When ProgramId is empty, the RMS combo definition is validated
 * strictly. Otherwise, or when no definition exists, the card service specification is used only
 * to decide whether caller-supplied group names are required.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;
using ComboGroupIdAndName = IxteMex.Api.Data.Orders.ComboGroupIdAndName;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace IxteMex.Api.V10.Editors.Actions
{
	[Serializable]
	internal sealed partial class AddOrderCombo : IEditActionBase
	{
		/// <summary>
		/// Id for the new combo. It must not be Guid.Empty or match a combo already in the order.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Used only when no specification supplies a name. Its length is capped at
		/// CommonConstants.MaxComboNameLength, and it may be blank if a specification exists.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Every combo item must have exactly this amount.
		/// </summary>
		public int Amount { get; set; }

		/// <summary>
		/// With an RMS specification, zero asks for the price to be computed from the price list.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// Key for both the card and RMS specification lookups, so it must not be Guid.Empty.
		/// </summary>
		public Guid SourceActionId { get; set; }

		/// <summary>
		/// Guid.Empty marks an upload-only combo and switches to the RMS combo definition path.
		/// </summary>
		public Guid ProgramId { get; set; }

		/// <summary>
		/// Maps each combo group to a cooking item of the order. An item may fill only one group
		/// and must belong to Guest.
		/// </summary>
		public IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> ComboItems { get; set; }

		public IOrderStub Order { get; set; }

		public IOrderGuestItemStub Guest { get; set; }

		public IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only the order is locked, and nothing is yielded when Order is not an IEntity.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var orderEntity = Order as IEntity;
			if (orderEntity != null)
			{
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		/// <summary>
		/// The null checks run first because the typed PreCheckArguments dereferences ComboItems
		/// without guarding.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (ComboItems == null)
			{
				throw new ArgumentNullException("AddOrderCombo.ComboItems");
			}
			if (Order == null)
			{
				throw new ArgumentNullException("AddOrderCombo.Order");
			}
			if (Guest == null)
			{
				throw new ArgumentNullException("AddOrderCombo.Guest");
			}

			PreCheckArguments(Id, Name, Amount, Price, SourceActionId, ProgramId, ComboItems, Order, Guest, Size);
		}

		/// <summary>
		/// Returns null with a warning when no IComboDefinition has this id. Otherwise it converts
		/// the definition into the same ComboSpecification type the card service returns.
		/// </summary>
		private static ComboSpecification? GetRmsComboSpecification(Guid sourceActionId)
		{
			var comboDefinition = ServiceFactory.Instance.ServerEntities.TryGet<IComboDefinition>(sourceActionId);
			if (comboDefinition == null)
			{
				LogFactory.Instance.GetLogger(typeof(AddOrderCombo)).WarnFormat(
					"RMS combo definition not found for sourceActionId \"{0}\".", sourceActionId);
				return null;
			}

			return RmsComboToSpecificationConverter.Convert(comboDefinition);
		}

		/// <summary>
		/// Sums the combo price-list prices over the specification groups whose item is a dish
		/// listed for that group, and overwrites combo.Price. For example, groups priced 3.50 and
		/// 2.00 plus one group without a matching dish give 5.50 for 2 items. A missing price
		/// counts as zero.
		/// </summary>
		private static void ComputeRmsComboPrice(ComboSpecification comboSpecification,
			IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary,
			IBaseOrderBuilder order, IProductSize? size,
			IOrderComboBuilder combo, IPriceListService priceList)
		{
			var promoType = order.GetPriceCategory();
			var orderTime = order.PricingTime;

			decimal totalPrice = 0m;
			int itemsFound = 0;

			foreach (var group in comboSpecification.Groups)
			{
				// When no key has this group id, FirstOrDefault yields a default pair whose Value
				// is null, and the type test below skips it.
				var cooking = comboItemsDictionary
					.FirstOrDefault(kv => kv.Key.GroupId == group.Id).Value;
				if (cooking is not IDishOrderEntry dishEntry)
					continue;

				var product = group.Products.FirstOrDefault(p => p.Product.Id == dishEntry.Dish.Id);
				if (product == null)
					continue;

				itemsFound++;
				// The key combines the listed product, the item's own size, the group and the
				// combo size, if any.
				var priceListKey = new PriceListItemKey(
					product.Product, cooking.ProductSize, group.Id, size?.Id);
				var itemPrice = priceList.GetComboItemPrice(priceListKey, promoType, orderTime);
				totalPrice += itemPrice ?? 0m;
			}

			combo.Price = totalPrice;

			LogFactory.Instance.GetLogger(typeof(AddOrderCombo)).InfoFormat(
				"RMS combo price auto-computed: {0} for {1} items.", totalPrice, itemsFound);
		}

		/// <summary>
		/// Throws ConstraintViolationException when an item uses a group absent from the
		/// specification, or a mandatory group (SkipStep false) has no item. It also throws when a
		/// dish is not listed for its group, the combo price list marks a dish unavailable, or no
		/// dish matches at all.
		/// </summary>
		private static void ValidateRmsComboItems(ComboSpecification comboSpecification,
			IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary,
			IBaseOrderBuilder order, IProductSize? size, IPriceListService priceList)
		{
			var promoType = order.GetPriceCategory();
			var orderTime = order.PricingTime;

			int matchedCount = 0;

			// Check that all order items' group IDs exist in the specification.
			// Upload-only callers may send wrong or extra group IDs — catch that early.
			var specGroupIds = new HashSet<Guid>(comboSpecification.Groups.Select(g => g.Id));
			foreach (var kv in comboItemsDictionary)
			{
				if (!specGroupIds.Contains(kv.Key.GroupId))
					throw new ConstraintViolationException(
						"Combo item group '{0}' ({1}) is not defined in the combo specification.",
						kv.Key.GroupName, kv.Key.GroupId);
			}

			foreach (var group in comboSpecification.Groups)
			{
				var cooking = comboItemsDictionary
					.FirstOrDefault(kv => kv.Key.GroupId == group.Id).Value;

				if (cooking == null)
				{
					if (!group.SkipStep)
						throw new ConstraintViolationException(
							"Mandatory combo group '{0}' ({1}) has no matching product in the order.",
							group.Name, group.Id);
					continue;
				}

				// Non-dish cooking items fill their group but are neither validated nor counted.
				if (cooking is not IDishOrderEntry dishEntry)
					continue;

				var product = group.Products.FirstOrDefault(p => p.Product.Id == dishEntry.Dish.Id);
				if (product == null)
					throw new ConstraintViolationException(
						"Product '{0}' for combo group '{1}' ({2}) is not allowed in the combo specification.",
						dishEntry.Dish.Name, group.Name, group.Id);
				matchedCount++;

				if (!ComboPriceListFilter.IsProductAvailable(product, group.Id, size,
					promoType, orderTime, priceList, cooking.ProductSize))
					throw new ConstraintViolationException(
						"Combo item '{0}' in group '{1}' ({2}) is not available according to combo price list.",
						product.Product.Name, group.Name, group.Id);
			}

			// For example, groups filled only by non-dish items leave matchedCount at 0 and fail
			// here.
			if (matchedCount == 0)
				throw new ConstraintViolationException(
					"No combo items match the combo specification groups.");
		}

		/// <summary>
		/// These checks need no loaded entities: non-empty ids and group ids, name length, and the
		/// amount and price rules from EditSessionWriter.
		/// </summary>
		private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] string name, [AutoGenerated] int amount,
											  [AutoGenerated] decimal price, [AutoGenerated] Guid sourceActionId, [AutoGenerated] Guid programId, [AutoGenerated] IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> comboItems, [AutoGenerated] IOrderStub order,
											  [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IxteMex.Api.Data.Assortment.IProductSize size)
		{
			if (id == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order combo cannot be Guid.Empty.");
			}
			if (sourceActionId == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(nameof(sourceActionId), sourceActionId, "Id of combo source action cannot be Guid.Empty.");
			}
			if (comboItems.Any(k => k.Key.GroupId == Guid.Empty))
			{
				throw new ArgumentOutOfRangeException(nameof(comboItems), "Id of combo item group cannot be Guid.Empty.");
			}

			// Blank names pass here because a specification may supply the name, and Apply rejects
			// a blank name only when none does.
			EditSessionWriter.PrecheckStringPropertyConstraints(name, nameof(name), checkForNullEmptyAndWhitespaces: false, maxLength: CommonConstants.MaxComboNameLength);
			EditSessionWriter.CheckComboAmount(amount);
			EditSessionWriter.CheckComboPrice(price);
		}

		/// <summary>
		/// These checks need the resolved order, so they run in WriteChanges just before Apply and
		/// throw before anything is added to the order.
		/// </summary>
		[SuppressMessage("ReSharper", "UseStringInterpolation")]
		private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] string name, [AutoGenerated] int amount,
											  [AutoGenerated] decimal price, [AutoGenerated] Guid sourceActionId, [AutoGenerated] Guid programId, [AutoGenerated] IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItems, [AutoGenerated] IBaseOrderBuilder order,
											  [AutoGenerated] IBaseOrderGuest guest, [AutoGenerated] IProductSize size, SessionContext context)
		{
			// The id is recorded as used before any check below can throw.
			context.UsedPredefinedId.Add(id);

			if (order.Combos.Any(i => i.Id.Equals(id)))
			{
				throw new ConstraintViolationException("Combo with same id already exists. OrderId = {0}, comboId = {1}", order.Id, id);
			}

			// Under a strict stop list, any combo item or included child on the stop list requires
			// the user to hold CAN_SELL_STOP_LIST.
			if (ServiceFactory.Instance.Config.StopListIsStrict)
			{
				var orderItems = comboItems.Values.WithIncludedChildren();
				foreach (var orderItem in orderItems)
				{
					if (ServiceFactory.Instance.StopList.IsInStopList(orderItem.Dish, (orderItem as ICookingOrderItemBuilder)?.ProductSize, orderItem.Amount))
					{
						EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST, "add combo with item from stop list");
					}
				}
			}

			var usedItemIds = new HashSet<Guid>();
			// A left outer join keeps entries whose item is missing from the order, so they are
			// reported here instead of being dropped silently by Apply's join.
			foreach (var comboItem in comboItems.LeftOuterJoin(order.Items.OfType<ICookingOrderItemBuilder>(), item => item.Value.Id, item => item.Id).ToList())
			{
				if (!comboItem.Second.HasValue)
				{
					throw new ConstraintViolationException("CookingOrderItem with id={0} not exists in order.", comboItem.First.Key);
				}
				var orderItem = comboItem.Second.Value;
				if (orderItem.GetAmount() != amount)
				{
					throw new ConstraintViolationException("Combo and order items must be with same amount (Item amount={0}, Combo amount={1}).", orderItem.GetAmount(), amount);
				}
				if (orderItem.GuestId != guest.Id)
				{
					throw new ConstraintViolationException("Combo and order items must have the same guest (Item guest Id={0}, Combo guest Id={1}).", orderItem.GuestId, guest.Id);
				}
				if (orderItem.IsComboItem(order))
				{
					throw new ConstraintViolationException("CookingOrderItem with id={0} contains in another combo.", orderItem.Id);
				}
				// The set catches one cooking item that is placed in two groups of this combo.
				if (!usedItemIds.Add(orderItem.Id))
				{
					throw new ConstraintViolationException("CookingOrderItem with id={0} already exists in another group", orderItem.Id);
				}
			}

			bool isUploadOnly = programId == Guid.Empty;

			// RMS METHOD: try ComboDefinition first (ProgramId == Guid.Empty).
			// Only fall back to ChainItem if the ComboDefinition path was not used.
			ComboSpecification? rmsComboSpecification = null;
			if (isUploadOnly)
			{
				// A found definition is validated fully, and the card service is then skipped.
				rmsComboSpecification = GetRmsComboSpecification(sourceActionId);
				if (rmsComboSpecification != null)
				{
					ValidateRmsComboItems(rmsComboSpecification, comboItems, order, size, ServiceFactory.Instance.PriceList);
				}
			}

			// Legacy ChainItem: only when ComboDefinition was not used
			if (rmsComboSpecification == null)
			{
				ComboSpecification? comboSpecification = null;
				try
				{
					comboSpecification = ServiceFactory.Instance.BraratroCard51.GetComboSpecification(sourceActionId);
				}
				catch (BraratroCard51Exception)
				{
					// ignored
				}

				// Without any specification, group names come only from the caller, and Apply
				// falls back to them, so each one must be present.
				if (comboSpecification == null && comboItems.Any(k => k.Key.GroupName == null))
				{
					throw new ArgumentOutOfRangeException(nameof(comboItems), "Name of combo item group cannot be null.");
				}
			}
		}

		/// <summary>
		/// Items and the guest created earlier in the session are taken from createdEntities, and
		/// others are converted against the resolved order. The result is stored at index i, where
		/// later actions of the session can look up the new combo, and the order is marked changed.
		/// </summary>
		[SuppressMessage("ReSharper", "UseStringInterpolation")]
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
								  IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id                = this.Id;
			var name              = this.Name;
			var amount            = this.Amount;
			var price             = this.Price;
			var sourceActionId    = this.SourceActionId;
			var programId         = this.ProgramId;
			var order             = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
			var comboItems        = this.ComboItems.ToDictionary(p => p.Key, p => EditSessionWriter.GetOrderCookingItem(createdEntities, p.Value, () => EditSessionWriter.ConvertOrderCookingItem(p.Value, order)));
			var guest             = EditSessionWriter.GetOrderGuestItem(createdEntities, this.Guest, () => EditSessionWriter.ConvertOrderGuestItem(this.Guest, order));
			var size              = this.Size == null ? null : EditSessionWriter.GetProductSize(this.Size);

			CheckArguments(id, name, amount, price, sourceActionId, programId, comboItems, order, guest, size, context);
			var result = Apply(id, name, amount, price, sourceActionId, programId, comboItems, order, guest, size, context);
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedOrder(order);
		}

		[SuppressMessage("ReSharper", "NotResolvedInText")]
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
				foreach (var orderCookingItem in ComboItems.Values)
				{
					if (orderCookingItem is INewEntityStub)
					{
						EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderCookingItem, sessionNumber, actionIndex);
					}
				}

				if (Order is INewEntityStub)
				{
					EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
				}
				else
				{
					EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
				}

				if (Guest is INewEntityStub)
				{
					EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
				}
		}

		/// <summary>
		/// Shows the id for entity stubs and the stub's own text otherwise, and reports ComboItems
		/// by count only.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}: Id=\"{1}\", Name=\"{2}\", Amount=\"{3}\", Price=\"{4}\", SourceActionId=\"{5}\", ProgramId=\"{6}\", ComboItems within {7} items, Order=\"{8}\", Guest=\"{9}\", Size=\"{10}\"", GetType().Name, Id, Name, Amount, Price, SourceActionId, ProgramId, (ComboItems == null ? "null" : ComboItems.Count), (Order is IEntity ? Order.Id.ToString() : (Order != null ? Order.ToString() : "null")), (Guest is IEntity ? Guest.Id.ToString() : (Guest != null ? Guest.ToString() : "null")), (Size is IEntity ? Size.Id.ToString() : (Size != null ? Size.ToString() : "null")));
		}
	}
}
