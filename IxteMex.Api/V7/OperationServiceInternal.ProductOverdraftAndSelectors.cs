/*
 * Holds the private helpers the partial OperationServiceInternal class uses to filter, project and
 * resolve data about products, stop lists, orders, payments, surveys, kitchen items and cooking
 * places. ProductOverdraft pairs a product with an overdraft value, and several Selectors methods
 * test or unpack that pair. Most Selectors methods take one input and return a flag, an id, a
 * value or an entity, so they fit as delegates in LINQ queries. A few read shared state through
 * OperationServiceInternal.Services: the local terminal, the current group config, the payment
 * service and the server entity store. The three entity lookups throw EntityNotFoundException when
 * an id cannot be resolved.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using PredefinedGuids = Brarovo.Data.PredefinedGuids;
using KitchenOrderProductItemDto = Brarovo.CashServer.Services.Kitchen.KitchenOrderProductItemDto;
using KitchenOrderModifierItemDto = Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto;
using KitchenOrderCompoundItemDto = Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	using IOrderDeliveryCloseInfoModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.IOrderDeliveryCloseInfoModel;
	/// <summary>
	/// Внутренний сервис для обработки внешних запросов.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Immutable pair of a product and its overdraft, set once in the constructor. The
		/// Selectors methods use it with a nullable decimal overdraft, so a missing overdraft stays
		/// null instead of becoming zero.
		/// </summary>
		private sealed class ProductOverdraft<TProduct, TOverdraft>
		{
			public ProductOverdraft(TProduct product, TOverdraft overdraft)
			{
				this.product = product;
				this.overdraft = overdraft;
			}

			public TProduct product { get; }

			public TOverdraft overdraft { get; }
		}

		/// <summary>
		/// Has no fields, so any state its methods use comes from their arguments or from the
		/// static OperationServiceInternal.Services.
		/// </summary>
		[Serializable]
		private sealed class Selectors
		{

			/// <summary>
			/// Matches by Id against the two predefined rounding products. Any other product,
			/// including one with an empty Id, counts as not rounding.
			/// </summary>
			internal bool IsNotRoundingProduct(IProduct product)
			{
				return product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id && product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id;
			}

			/// <summary>
			/// A group with no parent is at the top level of the group tree.
			/// </summary>
			internal bool IsRootProductGroup(IProductGroup productGroup)
			{
				return productGroup.Parent == null;
			}

			internal int GetProductGroupPosition(IProductGroup productGroup)
			{
				return productGroup.Position;
			}

			internal string GetProductGroupName(IProductGroup productGroup)
			{
				return productGroup.Name;
			}

			internal bool IsRootProduct(IProduct product)
			{
				return product.Parent == null;
			}

			internal int GetProductPosition(IProduct product)
			{
				return product.Position;
			}

			internal string GetProductName(IProduct product)
			{
				return product.Name;
			}

			/// <summary>
			/// True for stop-list entries whose key has no product size, so a per-size entry for
			/// the same product is not matched.
			/// </summary>
			internal bool HasNoProductSize(KeyValuePair<FrontBalancesKey, StopListItem> kvp)
			{
				return kvp.Key.ProductSize == null;
			}

			internal decimal GetStopListAmount(KeyValuePair<FrontBalancesKey, StopListItem> x)
			{
				return x.Value.Amount;
			}

			internal bool IsNotPrinted(IRootOrderItem i)
			{
				return !i.Printed();
			}

			internal bool IsBuilderNotPrinted(IRootOrderItemBuilder i)
			{
				return !i.Printed();
			}

			internal bool IsBuilderDeleted(IRootOrderItemBuilder product)
			{
				return product.IsDeleted();
			}

			internal bool IsCookingItemBuilderDeleted(ICookingOrderItemBuilder x)
			{
				return x.IsDeleted();
			}

			/// <summary>
			/// Uses only whether PrintTime is missing. IsBuilderNotPrinted instead relies on the
			/// Printed() extension.
			/// </summary>
			internal bool IsCookingItemBuilderNotPrinted(ICookingOrderItemBuilder x)
			{
				return !x.PrintTime.HasValue;
			}

			internal bool IsCookingStarted(ICookingOrderItemBuilder x)
			{
				return x.CookingStartTime.HasValue;
			}

			/// <summary>
			/// The allowed course range is 2 to 20, inclusive at both ends. Course 1 or 21 is out
			/// of range; 2 and 20 are in range.
			/// </summary>
			internal bool IsCourseOutOfRange(ICookingOrderItemBuilder x)
			{
				return x.Course < 2 || x.Course > 20;
			}

			/// <summary>
			/// The allowed amount range is 0.001 to 999.999, inclusive. An amount of 0.0005 or 1000
			/// is out of range, and zero or any negative amount is always out of range.
			/// </summary>
			internal bool IsAmountOutOfRange(KeyValuePair<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal> p)
			{
				return p.Value < 0.001m || p.Value > 999.999m;
			}

			/// <summary>
			/// This is a lifted comparison on decimal?, so a null overdraft gives false, as does
			/// zero. Pairs that pass therefore hold a positive value.
			/// </summary>
			internal bool HasOverdraft(ProductOverdraft<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal?> p)
			{
				return p.overdraft > 0m;
			}

			internal IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct GetOverdraftProduct(ProductOverdraft<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal?> p)
			{
				return p.product;
			}

			/// <summary>
			/// Reading Value throws InvalidOperationException when the overdraft is null, so this
			/// is only valid for pairs that HasOverdraft accepts.
			/// </summary>
			internal decimal GetOverdraftAmount(ProductOverdraft<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal?> a)
			{
				return a.overdraft.Value;
			}

			internal bool IsNotPrepay(IPaymentItem i)
			{
				return !i.Prepay;
			}

			internal string ReserveToString(IReserveEntity id)
			{
				return id.ToString();
			}

			internal bool HasPrintTime(IRootOrderItem i)
			{
				return i.PrintTime.HasValue;
			}

			internal bool HasNoPrintTime(IRootOrderItem i)
			{
				return !i.PrintTime.HasValue;
			}

			internal bool IsPayOnWaiterAllowed(IPaymentType p)
			{
				return p.IsPayOnWaiterAllowed();
			}

			internal Guid GetGuestId(IRootOrderItem orderItem)
			{
				return orderItem.GuestId;
			}

			/// <summary>
			/// Splits one guest's root items into collections of cooking items through the
			/// GetMixGroups extension.
			/// </summary>
			internal IEnumerable<ICollection<ICookingOrderItem>> GetMixGroups(IGrouping<Guid, IRootOrderItem> itemsOfGuest)
			{
				return itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>();
			}

			internal void DisposePaymentInfo(OrderPaymentInfo o)
			{
				o.Dispose();
			}

			internal IBaseOrderEntity ToBaseOrder(OrderPaymentInfo o)
			{
				return o.OrderBuilder.ToBaseOrder();
			}

			/// <summary>
			/// Marks must lie between 0 and 100, inclusive. A mark of -1 or 101 is out of range.
			/// </summary>
			internal bool IsMarkOutOfRange(KeyValuePair<Guid, int> mark)
			{
				return mark.Value < 0 || mark.Value > 100;
			}

			/// <summary>
			/// Gives text such as "&lt;id: {guid}, mark: 150&gt;" for one mark entry.
			/// </summary>
			internal string FormatMark(KeyValuePair<Guid, int> mark)
			{
				return string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value);
			}

			internal Guid GetSurveyItemId(ISurveyItem si)
			{
				return si.Id;
			}

			internal Guid GetMarkId(KeyValuePair<Guid, int> mark)
			{
				return mark.Key;
			}

			internal string GuidToString(Guid i)
			{
				return i.ToString();
			}

			internal bool IsNotDeleted(IPreliminaryOrder o)
			{
				return !o.Deleted;
			}

			internal bool IsPaymentTypeEnabled(IExternalPaymentType pt)
			{
				// Asks the payment service whether the external payment type is enabled, passing
				// false as its second argument.
				return OperationServiceInternal.Services.Payment.IsEnabled(pt, false);
			}

			internal Guid GetProductItemId(IProductOrderItem item)
			{
				return item.Id;
			}

			/// <summary>
			/// Identity projection that returns the id unchanged. SelectModifierId, SelectId and
			/// the other Select* methods below work the same way.
			/// </summary>
			internal Guid SelectItemId(Guid itemId)
			{
				return itemId;
			}

			internal Guid GetModifierId(IChoiceBindingEntry modifier)
			{
				return modifier.Id;
			}

			internal Guid SelectModifierId(Guid modifierId)
			{
				return modifierId;
			}

			internal Guid GetComponentId(ICompoundItemComponent component)
			{
				return component.Id;
			}

			internal Guid SelectId(Guid id)
			{
				return id;
			}

			/// <summary>
			/// Returns the runtime type's short name, so a derived action reports its own name and
			/// not that of IEditActionBase.
			/// </summary>
			internal string GetActionTypeName(IEditActionBase a)
			{
				return a.GetType().Name;
			}

			internal ILockedObjectsToken GetLockedObjects(ILockHolder lockHolder)
			{
				return lockHolder.LockedObjects;
			}

			/// <summary>
			/// True only for a printed item that has a deletion method whose type is not
			/// NonWriteoff. An unprinted item, or a printed one with a null deletion method, gives
			/// false.
			/// </summary>
			internal bool IsPrintedAndDeleted(IRootOrderItem i)
			{
				return i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NonWriteoff;
			}

			internal bool IsPreliminaryOrExternalOrCredit(IPaymentItem p)
			{
				// True for preliminary payments, external payments not processed internally, or
				// processed payments.
				return p.IsPreliminary || p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Processed;
			}

			internal bool IsVisibleInPrepayments(IPaymentItem p)
			{
				return p.IsVisibleInPrepayments();
			}

			internal decimal GetPaymentSum(IPaymentItem p)
			{
				return p.Sum;
			}

			/// <summary>
			/// Same conversion as StatusToApiString: the order status is mapped to the API status
			/// and that value's name is returned.
			/// </summary>
			internal string StatusToString(OrderStatus status)
			{
				return status.ToApiOrderStatus().ToString();
			}

			internal string StatusToApiString(OrderStatus status)
			{
				return status.ToApiOrderStatus().ToString();
			}

			/// <summary>
			/// An order is editable only when it is open or billed and is not bound to a
			/// reserve. It must also be a table service order, owned by this terminal, or in a
			/// group running in tab mode.
			/// </summary>
			internal bool IsEditableOrder(ICommonOrderEntity o)
			{
				// Trace: a BILL order from another terminal that is not a table service order
				// gives false when tab mode is off. If tab mode is on, the result depends on
				// ReserveId.
				if (o.Status.In(OrderStatus.NEW, OrderStatus.BILL))
				{
					if (o.IsTableServiceOrder() || o.OwnerTerminalId == OperationServiceInternal.Services.LocalDevices.LocalTerminal.Id || OperationServiceInternal.Services.Config.Group.Current.IsTabMode)
					{
						// Guid.Empty marks an order with no reserve. Any reserve id makes the
						// order non-editable.
						return o.ReserveId == Guid.Empty;
					}
				}

				return false;
			}

			internal bool IsOpenOrder(ICommonOrderEntity o)
			{
				return o.Status == OrderStatus.NEW;
			}

			/// <summary>
			/// Paid, Prepaid and Outdated count as final. Any other status gives false.
			/// </summary>
			internal bool IsDeliveryCloseInfoFinal(IOrderDeliveryCloseInfoModel d)
			{
				return d.Status.In(OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid,
					OrderDeliveryCloseInfoStatus.Outdated);
			}

			internal IxteMex.Api.V7.Data.Orders.PastOrderHrsTransaction ToApiHrsTransaction(Brarovo.Data.PastOrderHrsTransaction transaction)
			{
				// A new Guid is made on every call, so converting the same transaction twice gives
				// two objects with different ids. Only the guest identifier, guest name and room
				// number are copied.
				return new IxteMex.Api.V7.Data.Orders.PastOrderHrsTransaction(Guid.NewGuid())
				{
					GuestHrsIdentifier = transaction.GuestHrsIdentifier,
					GuestName = transaction.GuestName,
					RoomNumber = transaction.RoomNumber
				};
			}

			internal Guid GetCookingItemId(IKitchenOrderCookingItem cookingItem)
			{
				return cookingItem.Id;
			}

			internal Guid GetModifierItemId(IKitchenOrderModifierItem modifierItem)
			{
				return modifierItem.Id;
			}

			internal IEnumerable<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem> GetItemWithChildren(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem item)
			{
				return item.WithAllChildren();
			}

			internal Guid SelectKitchenItemId(Guid id)
			{
				return id;
			}

			internal Guid GetKitchenItemId(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem item)
			{
				return item.Id;
			}

			/// <summary>
			/// The pair holds a requested item id and the result of looking it up. An empty Maybe
			/// marks an id that matched no kitchen item.
			/// </summary>
			internal bool IsMissingItem(Pair<Guid, Maybe<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem>> p)
			{
				return p.Second.IsEmpty;
			}

			internal Guid? GetMissingItemId(Pair<Guid, Maybe<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem>> p)
			{
				return p.First;
			}

			internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem GetFoundItem(Pair<Guid, Maybe<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem>> p)
			{
				// Reads the found item and is meaningful only for a pair that IsMissingItem
				// reports as not missing.
				return p.Second.Value;
			}

			internal bool IsKitchenItemDeleted(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem i)
			{
				return i.Deleted;
			}

			internal bool IsNotSeparate(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem i)
			{
				return !i.IsSeparate;
			}

			internal string KitchenItemIdToString(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem i)
			{
				return i.Id.ToString();
			}

			internal ItemIdAndRevision ToItemIdAndRevision(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem item)
			{
				// Packs the base order item id and revision with a tuple of the current amount and
				// processing status.
				return new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus));
			}

			internal bool IsUpdateEvent(EntityChangedEventArgs<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder> e)
			{
				return e.EventType == EntityEventType.Updated;
			}

			internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetChangedOrder(EntityChangedEventArgs<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder> e)
			{
				return e.Entity;
			}

			internal IEnumerable<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem> GetAllOrderItems(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder updatedOrder)
			{
				// Flattens every top-level kitchen item together with all its children into one
				// sequence.
				return updatedOrder.Items.SelectMany(i => i.WithAllChildren());
			}

			internal IEnumerable<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem> GetCookingItemWithChildren(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem i)
			{
				return i.WithAllChildren();
			}

			internal Guid GetBaseOrderItemId(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem item)
			{
				return item.BaseOrderItemId;
			}

			internal Guid GetRevisionItemId(ItemIdAndRevision r)
			{
				return r.ItemId;
			}

			internal bool HasExpectedRevision(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem item, ItemIdAndRevision r)
			{
				// An item whose revision equals or exceeds the expected one passes. With an
				// expected revision of 5, revision 5 or 6 gives true and 4 gives false.
				return item.Revision >= r.Revision;
			}

			internal bool AnyHasExpectedRevision(IEnumerable<bool> itemRevisions)
			{
				// True if at least one flag is true. An empty sequence gives false.
				return itemRevisions.Any(haveExpectedRevision => haveExpectedRevision);
			}

			internal bool IsTrue(bool haveExpectedRevision)
			{
				return haveExpectedRevision;
			}

			internal IEnumerable<Guid> GetProductCookingPlaceIds(KitchenOrderProductItemDto i)
			{
				// The product's own cooking place comes first, followed by its modifiers' places,
				// and duplicates are kept. A product at place A with modifiers at A and B yields
				// A, A, B.
				return i.Modifiers.Select(m => m.CookingPlaceId).StartWith(i.CookingPlaceId);
			}

			internal Guid GetModifierCookingPlaceId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceId;
			}

			internal IEnumerable<Guid> GetCompoundCookingPlaceIds(KitchenOrderCompoundItemDto i)
			{
				// The order is the item's own place, then the common modifiers, then the primary
				// component's modifiers, then the secondary component's modifiers. A null
				// secondary component adds nothing.
				return i.CommonModifiers.Select(m => m.CookingPlaceId).StartWith(i.CookingPlaceId)
					.Concat(i.PrimaryComponent.Modifiers.Select(m => m.CookingPlaceId))
					.Concat(i.SecondaryComponent?.Modifiers.Select(m => m.CookingPlaceId) ?? Enumerable.Empty<Guid>());
			}

			internal Guid GetCommonModifierCookingPlaceId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceId;
			}

			internal Guid GetPrimaryModifierCookingPlaceId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceId;
			}

			internal Guid GetSecondaryModifierCookingPlaceId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceId;
			}

			internal Guid SelectCookingPlaceId(Guid cookingPlaceId)
			{
				return cookingPlaceId;
			}

			internal IRestaurantSection GetCookingPlace(Guid cookingPlaceId)
			{
				// Resolves the id from the server entity store and throws EntityNotFoundException
				// naming the id and IRestaurantSection when no section is found.
				return OperationServiceInternal.Services.ServerEntities.TryGet<IRestaurantSection>(cookingPlaceId) ?? throw new EntityNotFoundException(
					cookingPlaceId, typeof(IRestaurantSection));
			}

			internal IEnumerable<Guid> GetProductCookingPlaceTypeIds(KitchenOrderProductItemDto i)
			{
				// Same ordering as GetProductCookingPlaceIds, applied to cooking place type ids.
				return i.Modifiers.Select(m => m.CookingPlaceTypeId).StartWith(i.CookingPlaceTypeId);
			}

			internal Guid GetModifierCookingPlaceTypeId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceTypeId;
			}

			internal IEnumerable<Guid> GetCompoundCookingPlaceTypeIds(KitchenOrderCompoundItemDto i)
			{
				// Same ordering and null-secondary handling as GetCompoundCookingPlaceIds, applied
				// to cooking place type ids.
				return i.CommonModifiers.Select(m => m.CookingPlaceTypeId).StartWith(i.CookingPlaceTypeId)
					.Concat(i.PrimaryComponent.Modifiers.Select(m => m.CookingPlaceTypeId))
					.Concat(i.SecondaryComponent?.Modifiers.Select(m => m.CookingPlaceTypeId) ?? Enumerable.Empty<Guid>());
			}

			internal Guid GetCommonModifierCookingPlaceTypeId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceTypeId;
			}

			internal Guid GetPrimaryModifierCookingPlaceTypeId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceTypeId;
			}

			internal Guid GetSecondaryModifierCookingPlaceTypeId(KitchenOrderModifierItemDto m)
			{
				return m.CookingPlaceTypeId;
			}

			internal Guid SelectCookingPlaceTypeId(Guid cookingPlaceTypeId)
			{
				return cookingPlaceTypeId;
			}

			internal ICookingPlaceType GetCookingPlaceType(Guid cookingPlaceTypeId)
			{
				return OperationServiceInternal.Services.ServerEntities.TryGet<ICookingPlaceType>(cookingPlaceTypeId) ?? throw new EntityNotFoundException(cookingPlaceTypeId, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.ICookingPlaceType));
			}

			internal bool HasProductSize(KitchenOrderProductItemDto i)
			{
				return i.ProductSizeId.HasValue;
			}

			internal Guid GetProductSizeId(KitchenOrderProductItemDto i)
			{
				// Reading Value throws InvalidOperationException when ProductSizeId is null, so it
				// is only valid for items that HasProductSize accepts. GetCompoundProductSizeId
				// pairs with HasCompoundProductSize the same way.
				return i.ProductSizeId.Value;
			}

			internal bool HasCompoundProductSize(KitchenOrderCompoundItemDto i)
			{
				return i.ProductSizeId.HasValue;
			}

			internal Guid GetCompoundProductSizeId(KitchenOrderCompoundItemDto i)
			{
				return i.ProductSizeId.Value;
			}

			internal Guid SelectProductSizeId(Guid productSizeId)
			{
				return productSizeId;
			}

			internal IProductSize GetProductSize(Guid productSizeId)
			{
				// Like GetCookingPlace, this throws EntityNotFoundException when the size id is
				// not in the server entity store.
				return OperationServiceInternal.Services.ServerEntities.TryGet<IProductSize>(productSizeId) ?? throw new EntityNotFoundException(productSizeId, typeof(IProductSize));
			}

			internal IEnumerable<Guid> GetProductIds(KitchenOrderProductItemDto i)
			{
				// The product's own id comes first, followed by each modifier's product id, and
				// repeated ids are kept.
				return i.Modifiers.Select(m => m.ProductId).StartWith(i.ProductId);
			}

			internal Guid GetModifierProductId(KitchenOrderModifierItemDto m)
			{
				return m.ProductId;
			}
		}
	}
}
