/*
 * Applies an incoming delivery order description to an existing order by issuing edit-session
 * calls, one aspect at a time: guests, which guest each item belongs to, positions and modifiers,
 * combos, discounts and payments. Each extension method compares the order's current state with
 * the DTO and reports whether it changed anything. The methods share state through caller-owned
 * collections. UpdateOrderGuests fills the guest map that UpdateOrderPositions and
 * UpdateOrderCombos look guests up in. It also collects the guests that DeleteOrderGuests removes
 * afterwards. The dictionary of items added by UpdateOrderPositions becomes the newItems argument
 * of UpdateOrderCombos, so guests must be updated before positions, and positions before combos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Delivery.DtoWrappers;

namespace IxteMex.Api.Delivery
{
	static class OrderUpdateHelper
	{
		/// <summary>
		/// Compares every order item with every DTO item by id. An item is moved when its DTO
		/// counterpart names a guest other than its current one. DTO items with no guest id leave
		/// the item where it is. The target guest must already be a key in currentGuests, or the
		/// dictionary indexer throws.
		/// </summary>
		public static bool MoveOrderItemsToAnotherGuests(this IDeliveryOrder order, IEditSession editSession, DeliveryOrderDto sourceDto, IDictionary<Guid, IOrderGuestItemStub> currentGuests)
		{
			bool isAnyItemChanged = false;
			foreach (var csi in order.Items)
			{
				foreach (var protoItem in sourceDto.DeliveryOrderItems)
				{
					if (csi.Id == protoItem.Id && protoItem.GuestId != null && csi.Guest.Id != protoItem.GuestId)
					{
						editSession.MoveOrderItemToAnotherGuest(csi, currentGuests[protoItem.GuestId.Value], order);
						isAnyItemChanged = true;
					}
				}
			}
			return isAnyItemChanged;
		}
		/// <summary>
		/// Only cooking items take part in the diff. When the diff is empty, the method returns
		/// false with a null dictionary. That null reaches UpdateOrderCombos as newItems, where it
		/// only matters if a combo has to be added or rebuilt. Otherwise it returns true and the
		/// ids and stubs of the items it created.
		/// </summary>
		public static Pair<bool, IReadOnlyDictionary<Guid, IOrderCookingItemStub>> UpdateOrderPositions(this IDeliveryOrder order, IEditSession editSession, DeliveryOrderDto sourceDto, Dictionary<Guid, IOrderGuestItemStub> guestsAfterUpdate)
		{
			var diff = OrdersDiffBuilder.GetDiff(order.Items.OfType<IOrderCookingItem>().ToList(), sourceDto.DeliveryOrderItems);
			if (diff.IsEmpty)
				return new Pair<bool, IReadOnlyDictionary<Guid, IOrderCookingItemStub>>(false, null);

			foreach (var o in diff.ItemsToChangeComment)
			{
				// A null or empty new comment deletes the comment instead of setting it to an
				// empty string.
				if (string.IsNullOrEmpty(o.Second))
					editSession.DeleteOrderItemComment(order, o.First);
				else
					editSession.ChangeOrderItemComment(o.Second, order, o.First);
			}

			foreach (var pair in diff.ItemsToChangeWaiter)
			{
				// The DTO carries only the waiter's id, so the user object is resolved through the
				// plugin operations before the edit call.
				var waiter = PluginContext.Operations.GetUserById(pair.Second.Id);
				editSession.ChangeOrderItemWaiter(order, pair.First, waiter);
			}

			foreach (var itemPair in diff.ItemsToChangeSize)
			{
				// Sizes are resolved by id in the same way as waiters.
				var size = PluginContext.Operations.GetProductSizeById(itemPair.Second.Id);
				editSession.ChangeOrderCookingItemSize(size, itemPair.First, order);
			}

			var itemsDiff = diff.ItemsDiff;
			var modifiersDiff = diff.ModifiersDiff;

			// Amount changes are applied before removals. Unprinted items are not removed while
			// the DTO status is CANCELLED, so in that case they stay on the order.
			itemsDiff.NewItemsToChangeAmount.ForEach(i => editSession.ChangeOrderCookingItemAmount(i.Amount, i.Item, order));
			if (sourceDto.DeliveryStatus != DeliveryStatusDto.CANCELLED)
			{
				itemsDiff.NewItemsToRemove.ForEach(item => editSession.DeleteOrderItem(order, item));
			}

			// Groups printed items to delete by removal type id plus comment, so each group is
			// written off with a single DeletePrintedOrderItems call. For example, items removed
			// as (type A, "spoiled"), (type A, "spoiled") and (type B, "") give two calls, the
			// first with two items. Keys are compared by field values rather than by reference
			// because each DTO carries its own DeletionMethodDto instance.
			var removedPrintedItems = new Dictionary<DeletionMethodDto, List<IOrderRootItemStub>>();
			foreach (var printedItem in itemsDiff.PrintedItemsToRemove)
			{
				var samePrintedItem = removedPrintedItems.Keys.FirstOrDefault(p => p.RemovalType.Id == printedItem.Second.DeletionMethod.RemovalType.Id
						&& p.Comment == printedItem.Second.DeletionMethod.Comment);
				if (samePrintedItem != null)
					removedPrintedItems[samePrintedItem].Add(printedItem.First);
				else
					removedPrintedItems.Add(printedItem.Second.DeletionMethod, new List<IOrderRootItemStub>(printedItem.First.AsSequence().ToList()));
			}

			// The write-off uses automatic options with the removal type looked up by its id.
			removedPrintedItems.ForEach(pi => editSession.DeletePrintedOrderItems(pi.Key.Comment, WriteoffOptions.Auto(PluginContext.Operations.GetRemovalTypeById(pi.Key.RemovalType.Id), null), order, pi.Value));

			var addedOrderItems = new Dictionary<Guid, IOrderCookingItemStub>();
			IOrderGuestItemStub createdGuest = null;
			foreach (var protoItem in itemsDiff.NewItemsToAdd)
			{
				IOrderGuestItemStub convertedGuest;
				// Without a split between persons, every new item goes to the first known guest;
				// if there are none, one unnamed guest is created and reused for the remaining
				// new items.
				if (!sourceDto.SplitBetweenPersons)
				{
					// The created guest is cached in createdGuest, so later new items reuse it
					// instead of adding another guest each time.
					var anyGuest = guestsAfterUpdate.Values.FirstOrDefault() ?? createdGuest ?? (createdGuest = editSession.AddOrderGuest(null, order));
					convertedGuest = anyGuest;
				}
				else if (!guestsAfterUpdate.TryGetValue(protoItem.GuestId, out convertedGuest))
				{
					// With a split between persons, each new item's guest id must already be in
					// guestsAfterUpdate, which UpdateOrderGuests fills with both the matched and
					// the newly added guests.
					throw new InvalidOperationException(string.Format("Guest was not found: id {0}.", protoItem.GuestId));
				}

				// The converter creates the item and returns its id with its stub. Add throws if
				// two new items come back with the same id.
				var addedOrderItem = ServerDtoToActionsConverter.WriteFieldsAndInvokeAction(protoItem, order, convertedGuest, editSession);
				addedOrderItems.Add(addedOrderItem.First, addedOrderItem.Second);
			}

			// изменяем необходимые наборы модификаторов
			modifiersDiff.ForEach(p => ProcessItemModifiers(order, p.First, p.Second, editSession));

			// True means the diff was non-empty. The dictionary lists only the items added in this
			// call, not the edited ones.
			return new Pair<bool, IReadOnlyDictionary<Guid, IOrderCookingItemStub>>(true, addedOrderItems);
		}

		/// <summary>
		/// Matched guests are put into guestsAfterUpdate even when nothing changed, so the
		/// dictionary must not already contain their ids. Guests missing from the DTO are not
		/// deleted here. They are appended to guestsToRemoveStubs and remain on the order until
		/// DeleteOrderGuests runs, so items can still be moved away from them in the meantime.
		/// </summary>
		public static bool UpdateOrderGuests(this IDeliveryOrder order, IEditSession editSession, DeliveryOrderDto sourceDto, Dictionary<Guid, IOrderGuestItemStub> guestsAfterUpdate, IList<IOrderGuestItem> guestsToRemoveStubs)
		{
			var oldGuests = order.Guests;
			var dtoGuests = sourceDto.DeliveryGuestItems;
			
			// Guests are matched by id; a matched guest only counts as modified when its name
			// differs; a null name is compared like any other value.
			var guestPairs = oldGuests.Join(dtoGuests, orderGuest => orderGuest.Id, dtoOrderGuest => dtoOrderGuest.Id, (csi, dtoi) => new Pair<IOrderGuestItem, DeliveryOrderGuestDto>(csi, dtoi)).ToList().AsReadOnly();
			var modifiedDtoGuests = guestPairs.Where(item => !string.Equals(item.First.Name, item.Second.Name)).ToList().AsReadOnly();
			// Except removes the DTO guests that took part in a join pair, leaving those whose id
			// matched no order guest. The next line does the same for order guests absent from the
			// DTO.
			var newDtoGuests = dtoGuests.Except(guestPairs.Select(i => i.Second)).ToList().AsReadOnly();
			var removedOrderGuests = oldGuests.Except(guestPairs.Select(i => i.First)).ToList().AsReadOnly();

			foreach (var pair in guestPairs)
			{
				// Registering the matched guests before the early return keeps lookups by guest id
				// working for callers even when the guest list itself is unchanged.
				guestsAfterUpdate.Add(pair.First.Id, pair.First);
			}

			// order guest change
			if (modifiedDtoGuests.Count + newDtoGuests.Count + removedOrderGuests.Count == 0)
			{
				return false;
			}

			foreach (var newDtoGuest in newDtoGuests)
			{
				// A new guest is created with the DTO's id, so later lookups in guestsAfterUpdate
				// by DTO guest id find it.
				var newGuestStub = editSession.AddOrderGuest(newDtoGuest.Id, newDtoGuest.Name, order);
				guestsAfterUpdate.Add(newDtoGuest.Id, newGuestStub);
			}

			foreach (var removedOrderGuest in removedOrderGuests)
			{
				guestsToRemoveStubs.Add(removedOrderGuest);
			}

			foreach (var modifiedDtoGuest in modifiedDtoGuests)
			{
				// Renaming goes by the DTO guest id, which equals the order guest's id because the
				// pair came from the id join.
				editSession.RenameOrderGuest(modifiedDtoGuest.Second.Id, modifiedDtoGuest.Second.Name, order);
			}

			return true;
		}
		
		/// <summary>
		/// Pairs existing combos with DTO combos by id. A combo in both is either rebuilt or
		/// adjusted, a combo only on the order is deleted, and a combo only in the DTO is added.
		/// newItems may be null only when no combo needs adding or rebuilding.
		/// </summary>
		public static bool UpdateOrderCombos(this IDeliveryOrder order, IEditSession editSession, DeliveryOrderDto sourceDto, IDictionary<Guid, IOrderGuestItemStub> guests, IReadOnlyDictionary<Guid, IOrderCookingItemStub> newItems)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (editSession == null)
				throw new ArgumentNullException("editSession");
			if (sourceDto == null)
				throw new ArgumentNullException("sourceDto");
			if (guests == null)
				throw new ArgumentNullException("guests");

			var result = false;

			foreach (var combos in order.Combos.FullOuterJoin(sourceDto.DeliveryComboItems, combo => combo.Id, combo => combo.Id))
			{
				if (combos.First.HasValue && combos.Second.HasValue)
				{
					var oldCombo = combos.First.Value;
					var newCombo = combos.Second.Value;

					// Builds the DTO's group layout for the combo. It takes the combo's items that
					// are either not aggregated or are the main piece of an aggregation. Each item
					// maps its group id to the aggregation id when it has one, or to its own id.
					// Every such item must carry a combo group id.
					var newComboGroups = sourceDto.DeliveryOrderItems
										.Where(i => i.ComboId == oldCombo.Id && (i.OrderItemsAggregationId == null || i.MainPiece))
										.ToDictionary(i => new ComboGroupIdAndName(i.ComboGroupId.Value, string.Empty), i => i.OrderItemsAggregationId ?? i.Id);

					// The layouts are compared by group id. A group present on one side only, or
					// mapped to a different item, forces the combo to be deleted and re-added. For
					// example, old group G holding item X against DTO group G holding item Y
					// triggers a rebuild.
					if (newComboGroups.FullOuterJoin(oldCombo.OrderRootItemsByGroups, p => p.Key.GroupId, p => p.Key.GroupId)
						.Any(p => p.First.HasValue && p.Second.HasValue ? p.First.Value.Value != p.Second.Value.Value : true))
					{
						editSession.DeleteOrderCombo(oldCombo, order);

						if (newItems == null)
							throw new InvalidOperationException("newItems is expected to be different from null when an existing combo item is being re-added to order.");

						// Merges existing order items with the items just added by
						// UpdateOrderPositions, so a group can point at either kind. Every item id
						// in the layout must be found here, or the indexer on the next line
						// throws.
						var orderCookingItems = order.Items.ToDictionary(i => i.Id, i => (IOrderCookingItemStub) i).Concat(newItems).ToDictionary(i => i.Key, i => i.Value);
						var comboGroups = newComboGroups.ToDictionary(p => p.Key, p => orderCookingItems[p.Value]);

						// The combo is re-added with the DTO's own id, name, amount and price.
						// Price, SourceId and GuestId must be non-null, a missing ProgramId
						// becomes its default, and the guest must be in guests.
						editSession.AddOrderCombo(newCombo.Id, newCombo.Name, newCombo.Amount, newCombo.Price.Value, newCombo.SourceId.Value, newCombo.ProgramId.GetValueOrDefault(), comboGroups, order, guests[newCombo.GuestId.Value], null);
						result = true;
					}
					else
					{
						// When the group layout is unchanged, only amount and price are updated on
						// the existing combo.
						if (newCombo.Amount != oldCombo.Amount)
						{
							editSession.ChangeComboAmount(newCombo.Amount, oldCombo, order);
							result = true;
						}

						if (newCombo.Price != oldCombo.Price)
						{
							editSession.ChangeComboPrice(newCombo.Price.Value, oldCombo, order);
							result = true;
						}
					}
				}
				else if (combos.First.HasValue && !combos.Second.HasValue)
				{
					// A combo that the DTO no longer lists is removed from the order.
					editSession.DeleteOrderCombo(combos.First.Value, order);
					result = true;
				}
				else
				{
					// This combo exists only in the DTO, so it is added with the same group-layout
					// logic used for a rebuild.
					var newCombo = combos.Second.Value;

					var newComboGroups = sourceDto.DeliveryOrderItems.Where(i => i.ComboId == newCombo.Id && (i.OrderItemsAggregationId == null || i.MainPiece)).ToDictionary(i => new ComboGroupIdAndName(i.ComboGroupId.Value, string.Empty), i => i.OrderItemsAggregationId ?? i.Id);

					if (newItems == null)
						throw new InvalidOperationException("newItems is expected to be different from null when a new combo item is being added to order.");

					var orderCookingItems = order.Items.ToDictionary(i => i.Id, i => (IOrderCookingItemStub) i).Concat(newItems).ToDictionary(i => i.Key, i => i.Value);
					var comboGroups = newComboGroups.ToDictionary(p => p.Key, p => orderCookingItems[p.Value]);

					editSession.AddOrderCombo(newCombo.Id, newCombo.Name, newCombo.Amount, newCombo.Price.Value, newCombo.SourceId.Value, newCombo.ProgramId.GetValueOrDefault(), comboGroups, order, guests[newCombo.GuestId.Value], null);
				}
			}

			return result;
		}

		/// <summary>
		/// Performs the guest deletions that UpdateOrderGuests deferred. It is meant to run after
		/// items have been moved off those guests.
		/// </summary>
		public static void DeleteOrderGuests(this IDeliveryOrder order, IEditSession editSession, IEnumerable<IOrderGuestItem> guestsToRemoveStubs)
		{
			foreach (var removedOrderGuest in guestsToRemoveStubs)
			{
				editSession.DeleteOrderGuest(order, removedOrderGuest);
			}
		}
		
		/// <summary>
		/// Order discounts are matched by discount type id against the DTO's discount card type id.
		/// Only additions and deletions happen, and discounts present on both sides are left
		/// untouched. An addition counts as a change only when AddDiscount reports success.
		/// </summary>
		public static bool UpdateOrderDiscounts(this IOrder order, DeliveryOrderDto sourceDto, IEditSession editSession)
		{
			var discountChanged = false;
			order.Discounts.FullOuterJoin(sourceDto.Discounts, d => d.DiscountType.Id, d => d.DiscountCardType.Id)
				.ForEach(pair =>
				{
					if (pair.First.HasValue && !pair.Second.HasValue)
					{
						editSession.DeleteDiscount(pair.First.Value, order);
						discountChanged = true;
					}
					else if (!pair.First.HasValue && pair.Second.HasValue)
					{
						if (ServerDtoToActionsConverter.AddDiscount(editSession, pair.Second.Value, order))
							discountChanged = true;
					}
				});
			return discountChanged;
		}

		/// <summary>
		/// Both sides are split into four classes in a fixed order: prepay, then external, then
		/// preliminary, with the rest counted as common. An item carrying several flags therefore
		/// falls only into the first class it meets. Common payments and prepays must match
		/// exactly. Preliminary and external payments are rebuilt together whenever either class
		/// differs.
		/// </summary>
		public static bool UpdateOrderPayments(this IDeliveryOrder order, DeliveryOrderDto sourceDto, IEditSession editSession)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (sourceDto == null)
				throw new ArgumentNullException("sourceDto");
			if (editSession == null)
				throw new ArgumentNullException("editSession");

			var modified = false;
			
			// common
			List<DeliveryPaymentItemDto> prepaysDto, pi1;
			sourceDto.PaymentItems.Split(pi => pi.IsPrepay, out prepaysDto, out pi1);

			List<DeliveryPaymentItemDto> externalsDto, pi2;
			pi1.Split(pi => pi.IsExternal, out externalsDto, out pi2);

			List<DeliveryPaymentItemDto> preliminariesDto, pi3;
			pi2.Split(pi => pi.IsPreliminary, out preliminariesDto, out pi3);

			List<IPaymentItem> prepays, pi4;
			order.Payments.Split(pi => pi.IsPrepay, out prepays, out pi4);

			List<IPaymentItem> externals, pi5;
			pi4.Split(pi => pi.IsExternal, out externals, out pi5);

			List<IPaymentItem> preliminaries, commonPayments;
			pi5.Split(pi => pi.IsPreliminary, out preliminaries, out commonPayments);

			// A difference in common payments or prepays is rejected with an exception instead of
			// being applied.
			if (NeedUpdatePaymentItems(commonPayments, pi3))
				throw new InvalidOperationException("Common payment items can not be modified.");

			if (NeedUpdatePaymentItems(prepays, prepaysDto))
				throw new InvalidOperationException("Prepays can not be modified.");

			if (NeedUpdatePaymentItems(preliminaries, preliminariesDto) || NeedUpdatePaymentItems(externals, externalsDto))
			{
				// All existing preliminary and external payments are deleted first, then recreated
				// from the DTO, even if only one class changed.
				preliminaries.ForEach(paymentItem => editSession.DeletePreliminaryPaymentItem(paymentItem, order));
				externals.ForEach(paymentItem => editSession.DeleteExternalPaymentItem(paymentItem, order));

				foreach (var preliminaryPaymentItem in preliminariesDto)
				{
					var paymentType = PluginContext.Operations.GetPaymentTypeById(preliminaryPaymentItem.PaymentType.Id);
					var newPaymentItem = editSession.AddPreliminaryPaymentItem(preliminaryPaymentItem.Id, preliminaryPaymentItem.Sum,
						preliminaryPaymentItem.RetrieveUntypedAdditionalData(), paymentType, order, null);
					// DTOs of the external API kind also carry custom data, which is copied onto
					// the payment item just created.
					var externalPaymentItem = preliminaryPaymentItem as ExternalApiDeliveryPaymentItemDto;
					if (externalPaymentItem != null)
						editSession.ChangePreliminaryPaymentItemCustomData(externalPaymentItem.CustomData, newPaymentItem, order);
				}

				foreach (var externalPaymentItem in externalsDto)
				{
					var paymentType = PluginContext.Operations.GetPaymentTypeById(externalPaymentItem.PaymentType.Id);
					var organizationDetailsInfo = Convert(externalPaymentItem.OrganizationDetailsInfo);
					var additionalData = externalPaymentItem.RetrieveUntypedAdditionalData();

					// Externally fiscalized payments use a different edit call that takes neither
					// the processed-externally flag nor organization details.
					var newPaymentItem = externalPaymentItem.IsFiscalizedExternally
					                     	? editSession.AddExternalFiscalizedPaymentItem(externalPaymentItem.Id,
					                     	                                               externalPaymentItem.Sum, additionalData,
					                     	                                               paymentType, order, null, null)
					                     	: editSession.AddExternalPaymentItem(externalPaymentItem.Id,
					                     	                                     externalPaymentItem.Sum, externalPaymentItem.IsProcessedExternally,
					                     	                                     additionalData, organizationDetailsInfo, paymentType, order, null, null);
					var externalApiPaymentItem = externalPaymentItem as ExternalApiDeliveryPaymentItemDto;
					if (externalApiPaymentItem != null)
						editSession.ChangeExternalPaymentItemCustomData(externalApiPaymentItem.CustomData, newPaymentItem, order);
				}
				
				modified = true;
			}

			return modified;
		}

		/// <summary>
		/// A null DTO maps to null. Otherwise the five fields are copied into a new
		/// OrganizationDetailsInfo.
		/// </summary>
		static OrganizationDetailsInfo Convert(OrganizationDetailsInfoDto dto)
		{
			return dto == null
			       ? null
			       : new OrganizationDetailsInfo(dto.CustomerId, dto.Name, dto.Code, dto.AccountingReasonCode, dto.Address);
		}

		/// <summary>
		/// Returns true when the counts differ, or when any existing item has no server item with
		/// its id or differs from it. For example, existing {A, B} against server {A, C} gives true
		/// because B has no match. SingleOrDefault throws if the server list holds two items with
		/// the same id.
		/// </summary>
		static bool NeedUpdatePaymentItems(ICollection<IPaymentItem> existingPaymentItems, ICollection<DeliveryPaymentItemDto> serverPaymentItems)
		{
			if (existingPaymentItems.Count != serverPaymentItems.Count)
				return true;

			return existingPaymentItems.GroupJoin(
				serverPaymentItems,
				apiPaymentItem => apiPaymentItem.Id,
				serverPaymentItem => serverPaymentItem.Id,
				(ai, si) => new { ExistingItem = ai, ServerItem = si.SingleOrDefault() }).Any(i => i.ServerItem == null || !PaymentItemsAreEqual(i.ExistingItem, i.ServerItem));
		}

		static bool PaymentItemsAreEqual(IPaymentItem frontPaymentItem, DeliveryPaymentItemDto serverPaymentItem)
		{
			// Two items with the same id but different payment types are treated as an error
			// rather than as a difference.
			if (frontPaymentItem.Type.Id != serverPaymentItem.PaymentType.Id)
				throw new InvalidOperationException("Payment items with same id should have same payment types");
			
			if (frontPaymentItem.Sum != serverPaymentItem.Sum)
				return false;

			if (frontPaymentItem.IsExternal != serverPaymentItem.IsExternal)
				return false;

			if (frontPaymentItem.IsProcessedExternally != serverPaymentItem.IsProcessedExternally)
				return false;

			if (frontPaymentItem.IsFiscalizedExternally != serverPaymentItem.IsFiscalizedExternally)
				return false;
			
			// The static Equals treats two nulls as equal and otherwise relies on the server data
			// object's Equals.
			if (!Equals(serverPaymentItem.RetrieveUntypedAdditionalData(), frontPaymentItem.AdditionalData))
				return false;

			var apiServerPaymentItem = serverPaymentItem as ExternalApiDeliveryPaymentItemDto;
			if (apiServerPaymentItem != null)
			{
				// The cast assumes that whenever the server item is of the external API kind, the
				// existing item's additional data is ExternalPaymentItemAdditionalData.
				var apiExistingPaymentItem = (ExternalPaymentItemAdditionalData) frontPaymentItem.AdditionalData;
				return Equals(apiServerPaymentItem.CustomData, apiExistingPaymentItem.CustomData);
			}

			return true;
		}

		/// <summary>
		/// Binds the edit-session calls to the concrete kind of the parent item and passes them to
		/// the worker overload. Only product items support removing printed modifiers. Compound
		/// items and their components throw when printed removals are requested, and any other
		/// parent kind throws.
		/// </summary>
		static void ProcessItemModifiers(IOrder order, IEntity parentOrderItem, ItemsDiff<IOrderModifierItem, OrderItemModifierWrapper> itemsDiff, IEditSession editSession)
		{
			var parentProductItem = parentOrderItem as IOrderProductItem;
			if (parentProductItem != null)
				ProcessItemModifiers(
					(id, amount, modifier, group) => editSession.AddOrderModifierItem(id, amount, modifier, group, order, parentProductItem),
					modifier => editSession.DeleteOrderModifierItem(order, parentProductItem, modifier),
					(amount, modifier) => editSession.ChangeOrderModifierItemAmount(amount, order, parentProductItem, modifier),
					(comment, options, modifier) => editSession.DeletePrintedOrderModifierItem(comment, options, order, parentProductItem, modifier),
					itemsDiff);
			else // ReSharper disable once ConvertIfStatementToSwitchStatement because of readability
			if (parentOrderItem is IOrderCompoundItem)
			{
				var compoundItem = (IOrderCompoundItem) parentOrderItem;
				if (itemsDiff.PrintedItemsToRemove.Any())
					throw new InvalidOperationException("Can't remove printed modifier from compound item.");
				else
					ProcessItemModifiers(
						(id, amount, modifier, group) => editSession.AddOrderModifierItem(id, amount, modifier, group, order, compoundItem),
						modifier => editSession.DeleteOrderModifierItem(order, compoundItem, modifier),
						(amount, modifier) => editSession.ChangeOrderModifierItemAmount(amount, order, compoundItem, modifier),
						null,
						itemsDiff);
			}
			else if (parentOrderItem is IOrderCompoundItemComponent)
			{
				var compoundItemComponent = (IOrderCompoundItemComponent) parentOrderItem;
				if (itemsDiff.PrintedItemsToRemove.Any())
					throw new InvalidOperationException("Can't remove printed modifier from compound item component.");
				else
					ProcessItemModifiers(
						(id, amount, modifier, group) => editSession.AddOrderModifierItem(id, amount, modifier, group, order, compoundItemComponent),
						modifier => editSession.DeleteOrderModifierItem(order, compoundItemComponent, modifier),
						(amount, modifier) => editSession.ChangeOrderModifierItemAmount(amount, order, compoundItemComponent, modifier),
						null,
						itemsDiff);
			}
			else
			{
				throw new InvalidOperationException(string.Format("Unknow parentOrderItem type: {0}", parentOrderItem.GetType()));
			}
		}

		/// <summary>
		/// Applies one parent's modifier diff in a fixed order: additions, then removals, then
		/// amount changes, then printed removals. Products and groups are resolved by id through
		/// the plugin operations.
		/// </summary>
		static void ProcessItemModifiers(
			Action<Guid, int, IProduct, IProductGroup> addOrderModifierItem,
			Action<IOrderModifierItem> deleteOrderModifierItem,
			Action<int, IOrderModifierItem> changeOrderModifierItemAmount,
			Action<string, WriteoffOptions, IOrderModifierItem> deletePrintedOrderModifierItem,
			ItemsDiff<IOrderModifierItem, OrderItemModifierWrapper> itemsDiff)
		{
			foreach (var newItem in itemsDiff.NewItemsToAdd)
			{
				var product = PluginContext.Operations.GetProductById(newItem.Product.ProductId);
				// A modifier without a modifier group is added with a null group.
				var group = newItem.ModifierGroup == null ? null : PluginContext.Operations.GetProductGroupById(newItem.ModifierGroup.ProductGroupId);
				addOrderModifierItem(newItem.Id, (int) newItem.Amount, product, group);
			}

			itemsDiff.NewItemsToRemove.ForEach(deleteOrderModifierItem);
			itemsDiff.NewItemsToChangeAmount.ForEach(ca => changeOrderModifierItemAmount((int) ca.Amount, ca.Item));
			// A null delegate means the parent kind does not support printed removals. The
			// dispatcher has already thrown if any were present.
			if (deletePrintedOrderModifierItem != null)
			{
				itemsDiff.PrintedItemsToRemove.ForEach(p => deletePrintedOrderModifierItem(p.Second.DeletionMethod.Comment, WriteoffOptions.Auto(PluginContext.Operations.GetRemovalTypeById(p.Second.DeletionMethod.RemovalType.Id), null), p.First));
			}
		}
	}
}
