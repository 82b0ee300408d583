/*
 * Runs a popup in which an order's dishes are moved, split and spread between guests, and turns
 * the result into a changed order or a list of guests for a new order or bill. The popup shows two
 * guests at once, left and right; each event handler moves model items between them, then calls
 * model.Update(null) and records the receiving guest. Nothing touches the order until Ok, Bill or
 * Order is pressed: ApplyModelChanges then compares each model item's current guest with its
 * source guest and lets MoveDishHelper reassign or split the builder's items and combos. Price and
 * product changes and a five-second timer refresh the model while the popup is open.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Design;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using Brarovo.Framework.Common;
using Brarovo.Framework.Diagnostics;
using IxteMex.Common.Diagnostics;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;
using JetBrains.Annotations;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Popup controller that holds the model of guests and dishes, the ids of guests removed in the
	/// popup, and the permission to change the guest count, which is asked for once and then
	/// reused.
	/// </summary>
	internal sealed class MoveDishesToAnotherGuestsController : PopupControllerWithLocks
	{
		/// <summary>
		/// Fewest guests an equal split can use; at or below this count the guest chooser is
		/// skipped.
		/// </summary>
		private const int MinGuestsCountToSplitDishes = 2;

		[NotNull]
		private readonly IMoveDishesToAnotherGuestModel model;

		/// <summary>
		/// Идентификатор гостя, в которому последний раз переносились продукты.
		/// </summary>
		public Guid LastGuestIdWithTransferredItems { get; private set; }

		/// <summary>
		/// Блюда оригинального заказа.
		/// </summary>
		private readonly HashSet<Guid> orderDishes = new HashSet<Guid>();
		/// <summary>
		/// Ids of guests removed in the popup; ApplyModelChanges removes only those that already
		/// exist in the order.
		/// </summary>
		private readonly HashSet<Guid> removedGuests = new HashSet<Guid>();

		/// <summary>
		/// Permission result for changing the guest count; null until it is granted.
		/// </summary>
		private IAuthData canChangeGuestCountAuthData;

		/// <summary>
		/// With a single guest, items can only move to a new guest, so the permission is asked at
		/// once; if it is refused, the popup closes and no event or subscription is set up. A price
		/// list or product change reloads the model only when it touches one of the dishes
		/// collected in orderDishes.
		/// </summary>
		public MoveDishesToAnotherGuestsController([NotNull] IMoveDishesToAnotherGuestModel model, [NotNull] IPopup control, [NotNull] ILockedObjectsToken token)
			: base(control, token)
		{
			this.model = model;
			if (model.Order.Guests.Count == 1)
			{
				canChangeGuestCountAuthData = MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT);
				if (canChangeGuestCountAuthData == null)
				{
					ClosePopup();
					return;
				}
			}

			orderDishes.AddRange(model.Order.Items.WhereNotDeleted().OfType<IDishOrderEntry>().Select(p => p.Dish.Id));
			Events.MoveDishesToAnotherGuestMoveByOne += OnMoveByOne;
			Events.MoveDishesToAnotherGuestMoveMultiple += OnMoveMultiple;
			Events.MoveDishesToAnotherGuestMoveAllToLeft += OnMoveDishesToAnotherGuestMoveAllToLeft;
			Events.MoveDishesToAnotherGuestMoveAllToRight += OnMoveDishesToAnotherGuestMoveAllToRight;
			Events.MoveDishesToAnotherGuestMoveSplitIntoEqualParts += OnSplitIntoEqualParts;
			Events.MoveDishesToAnotherGuestSplit += OnSplit;
			Events.MoveDishesToAnotherGuestAddGuest += OnAddGuest;
			Events.MoveDishesToAnotherGuestRemoveGuest += OnRemoveGuest;
			Events.MoveDishesToAnotherGuestBill += OnEventsOnMoveDishesToAnotherGuestBill;
			Events.MoveDishesToAnotherGuestOrder += OnEventsOnMoveDishesToAnotherGuestOrder;
			Events.MoveDishesToAnotherGuestLeftGuestSelected += EventsOnMoveDishesToAnotherGuestLeftGuestSelected;
			Events.MoveDishesToAnotherGuestRightGuestSelected += EventsOnMoveDishesToAnotherGuestRightGuestSelected;
			Events.MoveDishesToAnotherGuestItemMove += EventsOnMoveDishesToAnotherGuestItemMove;
			Events.MoveDishesToAnotherGuestItemSelected += EventsOnMoveDishesToAnotherGuestItemSelected;
			Events.MoveDishesToAnotherGuestOk += EventsOnMoveDishesToAnotherGuestOk;
			var dishChangesObservable = Services.PriceList.ChangesOnDispatcherThread
				.Where(products => products.Any(p => orderDishes.Contains(p.Product.Id)))
				.Select(_ => Unit.Default);
			var productChangesObservable = UiServerEntityChanged<IProduct>.UiDispatcherObservable
				.Where(e => orderDishes.Contains(e.Entity.Id))
				.Select(_ => Unit.Default);
			AddDisposable(dishChangesObservable.Merge(productChangesObservable).Where(_ => !Disposed).Subscribe(_ => this.model.Update(model.Order)));
			AddDisposable(ModelFactory.CurrentTime.FiveSecondsNotifications.Subscribe(DoTimeDependedChanges));
		}

		/// <summary>
		/// Dragging moves one unit of a top-level dish item to the opposite side. An item that is
		/// not among the left guest's items is taken to belong to the right guest. Passing true to
		/// AddDishItem lets the unit merge into a matching item on the target.
		/// </summary>
		private void EventsOnMoveDishesToAnotherGuestItemMove(object sender, ModelEventArgs<IDishListItem> modelEventArgs)
		{
			if (!(modelEventArgs.Model is IDishItem item))
				return;

			if (!item.IsTopLevel)
				return;

			var sourceGuest = model.LeftGuest;
			var targetGuest = model.RightGuest;

			if (!model.LeftGuest.AvaliableItems.Contains(modelEventArgs.Model))
			{
				sourceGuest = model.RightGuest;
				targetGuest = model.LeftGuest;
			}

			MoveItem(targetGuest, sourceGuest, item);
			model.Update(null);
			LastGuestIdWithTransferredItems = targetGuest.Id;
		}

		/// <summary>
		/// Toggles the item's selection and clears the selection on the other side, so selected
		/// items are only ever on one guest at a time; an item found on neither guest is ignored.
		/// </summary>
		private void EventsOnMoveDishesToAnotherGuestItemSelected(object sender, ModelEventArgs<IDishListItem> args)
		{
			var avaliableItem = model.LeftGuest.AvaliableItems.FirstOrDefault(i => i.Id == args.Model.Id);
			if (avaliableItem != null)
				model.RightGuest.UnselectAll();
			else if ((avaliableItem = model.RightGuest.AvaliableItems.FirstOrDefault(i => i.Id == args.Model.Id)) != null)
				model.LeftGuest.UnselectAll();
			else
				return;
			avaliableItem.IsSelected = !avaliableItem.IsSelected;
		}

		/// <summary>
		/// Builds the changed order from the model. For each dish item that sits on a guest other
		/// than its source guest, the amounts are summed per dish entry and per target guest; for
		/// example, an entry from guest A with 1 unit now on B and 2 units on C gives {B: 1, C: 2}.
		/// New guests are added only if they hold items, then the moves are applied, then removed
		/// guests are dropped. Removal comes after the moves so their items are already reassigned,
		/// and the reserve's guest count is set from the final list.
		/// </summary>
		private IBaseOrderBuilder ApplyModelChanges()
		{
			Log.DebugFormat("Completing order {0}", model.Order.Id);
			var orderBuilder = model.Order.CreateBuilder();
			var orderGuests = orderBuilder.Guests.ToDictionary(p => p.Id, p => p);
			var movings = new Dictionary<IDishEntry, IDictionary<Guid, decimal>>();

			foreach (var item in model.AvaliableGuests)
			{
				foreach (var dish in item.AvaliableItems.OfType<IDishItem>())
				{
					var dishEntry = dish.DishEntry;
					if (dishEntry.SourceGuestId == item.Id)
						continue;

					if (!movings.TryGetValue(dishEntry, out var gm))
					{
						gm = new Dictionary<Guid, decimal>();
						movings.Add(dishEntry, gm);
					}

					if (gm.ContainsKey(item.Id))
						gm[item.Id] += dish.Amount;
					else
						gm.Add(item.Id, dish.Amount);
				}
			}

			model.AvaliableGuests
				.Where(p => !orderGuests.ContainsKey(p.Id) && p.AvaliableItems.Any())
				.ForEach(p => Services.Orders.AddGuest(orderBuilder, p.Id, p.Name));

			var helper = new MoveDishHelper(orderBuilder);

			foreach (var moving in movings)
			{
				helper.MoveEntry(moving.Key, moving.Value);
			}

			// Remove guests
			removedGuests.Where(orderGuests.ContainsKey).ForEach(p => Services.Orders.RemoveGuest(orderBuilder, orderGuests[p], false));

			var reserve = orderBuilder.TryGetReserve();
			if (reserve != null)
				Services.Reserves.SetGuestCount(reserve, orderBuilder.Guests.Count, LockedObjectsToken);

			return orderBuilder;
		}

		/// <summary>
		/// Applies the changes and closes the popup with the new order, no guests chosen for a
		/// separate order, and the last guest that received items. When the order is split by
		/// guests and has combos, the discounts are recalculated before closing.
		/// </summary>
		private async void EventsOnMoveDishesToAnotherGuestOk(object sender, RoutedEventArgs args)
		{
			var orderBuilder = ApplyModelChanges();
			var changedOrder = orderBuilder.ToBaseOrder();
			if (changedOrder.PaymentSplitMode == PaymentSplitMode.ByGuests &&
				changedOrder.Combos.Any())
			{
				await Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(changedOrder);
			}
			ClosePopup(ModelFactory.GetMoveDishesToAnotherGuestResultsModel(changedOrder, Array.Empty<Guid>(), true, LastGuestIdWithTransferredItems));
		}

		/// <summary>
		/// Choosing the guest already shown on the left selects all of that guest's items and
		/// clears the right side. Choosing another guest clears the old left guest's selection and
		/// shows the new guest on the left.
		/// </summary>
		private void EventsOnMoveDishesToAnotherGuestLeftGuestSelected(object sender, ModelEventArgs<IGuestItem> args)
		{
			if (args.Model == model.LeftGuest)
			{
				model.RightGuest.UnselectAll();
				args.Model.SelectAll();
				return;
			}
			model.LeftGuest.UnselectAll();
			model.LeftGuest = args.Model;
		}

		/// <summary>
		/// Mirror of the left-side handler for the right side.
		/// </summary>
		private void EventsOnMoveDishesToAnotherGuestRightGuestSelected(object sender, ModelEventArgs<IGuestItem> args)
		{
			if (args.Model == model.RightGuest)
			{
				model.LeftGuest.UnselectAll();
				args.Model.SelectAll();
				return;
			}
			model.RightGuest.UnselectAll();
			model.RightGuest = args.Model;
		}

		/// <summary>
		/// Splits the one selected item; the source is the left guest if it has a selection,
		/// otherwise the right guest, and Single throws unless exactly one item is selected. The
		/// receiving guest recorded is whichever side is not the source.
		/// </summary>
		private void OnSplit(object sender, RoutedEventArgs routedEventArgs)
		{
			var sourceGuest = model.LeftGuest;
			if (!model.LeftGuest.SelectedItems.Any())
				sourceGuest = model.RightGuest;

			var sourceItem = sourceGuest.SelectedItems.Single();
			if (!SplitItem(sourceItem))
				return;

			model.Update(null);

			var target = model.RightGuest;
			if (target == sourceGuest)
				target = model.LeftGuest;

			LastGuestIdWithTransferredItems = target.Id;
		}

		/// <summary>
		/// Moves an amount of each selected item, chosen in a popup, to the other side.
		/// CanMoveToLeftGuest decides the direction, and a null amount from the popup cancels the
		/// move.
		/// </summary>
		private void OnMoveMultiple(object sender, RoutedEventArgs routedEventArgs)
		{
			var sourceGuest = model.LeftGuest;
			var targetGuest = model.RightGuest;

			if (model.CanMoveToLeftGuest)
			{
				sourceGuest = model.RightGuest;
				targetGuest = model.LeftGuest;
			}

			var amountToMove = GetAmountToMove(sourceGuest.SelectedItems);
			if (amountToMove == null)
				return;

			if (!MoveItems(targetGuest, sourceGuest, sourceGuest.SelectedItems, amountToMove.Value))
				return;

			model.Update(null);
			LastGuestIdWithTransferredItems = targetGuest.Id;
		}

		/// <summary>
		/// Moves one unit of each selected item to the other side, with the direction chosen as in
		/// OnMoveMultiple.
		/// </summary>
		private void OnMoveByOne(object sender, RoutedEventArgs routedEventArgs)
		{
			var sourceGuest = model.LeftGuest;
			var targetGuest = model.RightGuest;

			if (model.CanMoveToLeftGuest)
			{
				sourceGuest = model.RightGuest;
				targetGuest = model.LeftGuest;
			}

			if (!MoveItems(targetGuest, sourceGuest, sourceGuest.SelectedItems, decimal.One))
				return;

			model.Update(null);
			LastGuestIdWithTransferredItems = targetGuest.Id;
		}

		/// <summary>
		/// Moves all of the right guest's items to the left guest, leaving out combo parts; with
		/// nothing to move the model is left as it is.
		/// </summary>
		private void OnMoveDishesToAnotherGuestMoveAllToLeft(object sender, RoutedEventArgs routedEventArgs)
		{
			var sourceGuest = model.RightGuest;
			var targetGuest = model.LeftGuest;
			var items = GetAvaliableItemsWithoutComboParts(sourceGuest);

			if (!MoveItems(targetGuest, sourceGuest, items))
				return;

			model.Update(null);
			LastGuestIdWithTransferredItems = targetGuest.Id;
		}

		/// <summary>
		/// Moves all of the left guest's items to the right guest, leaving out combo parts.
		/// </summary>
		private void OnMoveDishesToAnotherGuestMoveAllToRight(object sender, RoutedEventArgs routedEventArgs)
		{
			var sourceGuest = model.LeftGuest;
			var targetGuest = model.RightGuest;
			var items = GetAvaliableItemsWithoutComboParts(sourceGuest);

			if (!MoveItems(targetGuest, sourceGuest, items))
				return;

			model.Update(null);
			LastGuestIdWithTransferredItems = targetGuest.Id;
		}

		/// <summary>
		/// Splits items equally among chosen guests. If a move is possible, the selected items are
		/// split; otherwise every item of the left guest is used, or of the right guest when the
		/// left has none. Marked products can only be split whole, so they are left out and trigger
		/// a warning afterwards.
		/// </summary>
		private void OnSplitIntoEqualParts(object sender, RoutedEventArgs routedEventArgs)
		{
			IGuestItem sourceGuest;
			IReadOnlyCollection<IDishItem> items;

			if (model.CanMoveToRightGuest || model.CanMoveToLeftGuest)
			{
				sourceGuest = model.LeftGuest.SelectedItems.Any() ? model.LeftGuest : model.RightGuest;
				items = sourceGuest.SelectedItems;
			}
			else
			{
				sourceGuest = model.LeftGuest.AvaliableItems.Any() ? model.LeftGuest : model.RightGuest;
				items = GetAvaliableItemsWithoutComboParts(sourceGuest);
			}

			// игнорируем позиции меню, которые можно делить только целиком
			var onlyMarkProducts =
				model.Order.Items
					.WhereNotDeleted()
					.OfType<IProductOrderItem>()
					.Where(i => i.Dish.CanSetMarkPerUnit() || i.ChoiceBindingEntries.Any(m => !m.IsDeleted() && m.Dish.CanSetMark()))
					.Select(i => i.Dish.Id);
			// The guest limit keeps each part at 0.001 or more; for example, a smallest amount of
			// 0.003 allows 3 guests, while an amount of 1 allows 1000, which is then capped by the
			// guest count.
			var movedItems = items
				.Where(i => !onlyMarkProducts.Contains(i.DishEntry.DishId))
				.ToList();

			if (movedItems.Any())
			{
				var maxSelectedGuests = Math.Min(
					movedItems.Min(i => (int)(i.Amount / 0.001M)),
					model.AvaliableGuests.Count);

				var selectedGuests = SelectGuestsToSplitIntoEqualParts(maxSelectedGuests);

				if (selectedGuests.Count < MinGuestsCountToSplitDishes) {
					return;
				}

				// Part i goes to selected guest i; the source guest's own part stays where it is.
				// canMerge is false, so each part stays a separate item.
				foreach (var orderItem in movedItems)
				{
					var parts = orderItem.Amount.SplitWeight(selectedGuests.Count);
					for (var i = 0; i < parts.Length; i++)
					{
						var guest = selectedGuests[i];
						if (guest.Equals(sourceGuest))
							continue;

						guest.AddDishItem(sourceGuest.RemoveDishItem(orderItem, parts[i]), canMerge: false);
					}
				}

				model.Update(null);
				LastGuestIdWithTransferredItems = sourceGuest.Id;
			}

			var skippedItems = items.Where(i => onlyMarkProducts.Contains(i.DishEntry.DishId));
			if (skippedItems.Any())
				MessageBox.ShowWarning(SplitProductResources.SplitUpIntoTwoEqualPartsWithoutMarkProduct);
		}

		/// <summary>
		/// With two guests or fewer, all guests are returned without asking. Otherwise the chooser
		/// requires between MinGuestsCountToSplitDishes and maxSelectedGuests guests and starts
		/// with the two shown guests selected.
		/// </summary>
		private IReadOnlyList<IGuestItem> SelectGuestsToSplitIntoEqualParts(int maxSelectedGuests)
		{
			var avaliableGuests = model.AvaliableGuests;

			if (avaliableGuests.Count <= MinGuestsCountToSplitDishes)
				return avaliableGuests;

			using (
				var guestMultipleChooser = ModelFactory.GetMultipleChooser(
					avaliableGuests,
					guest => guest.Name,
					3,
					MinGuestsCountToSplitDishes,
					maxSelectedGuests))
			{
				 guestMultipleChooser.SetSelectedItems(new[] { model.LeftGuest, model.RightGuest });
				 var selectedGuests = ViewManager.ShowMultipleChooserPopup(
					 guestMultipleChooser,
					 MoveDishesToAnotherGuestLocalResources.SelectGuestToSplit,
					 help: null);

				 return selectedGuests;
			}
		}

		/// <summary>
		/// Removes the guest shown on the right, but only with the guest-count permission.
		/// </summary>
		private void OnRemoveGuest(object sender, RoutedEventArgs routedEventArgs)
		{
			if (!CheckCanChangeGuesCount())
				return;

			RemoveGuest(model.RightGuest);
		}

		private void OnEventsOnMoveDishesToAnotherGuestBill(object _, RoutedEventArgs __)
		{
			OnCreateNewOrder(MoveDishesToAnotherGuestLocalResources.SelectGuestsToBillPopupTitle, true);
		}

		private void OnEventsOnMoveDishesToAnotherGuestOrder(object _, RoutedEventArgs __)
		{
			OnCreateNewOrder(MoveDishesToAnotherGuestLocalResources.SelectGuestsToNewOrderPopupTitle, false);
		}

		private void OnAddGuest(object sender, RoutedEventArgs routedEventArgs)
		{
			if (!CheckCanChangeGuesCount())
				return;

			AddGuest();
		}

		/// <summary>
		/// Asks for the permission only until it is granted, and tells the model whether changing
		/// the guest count is now allowed.
		/// </summary>
		private bool CheckCanChangeGuesCount()
		{
			// Once the permission has been granted, it is not requested again.
			if (canChangeGuestCountAuthData != null)
				return true;
			canChangeGuestCountAuthData = MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT);
			model.SetAccessToChangeGuestsCount(canChangeGuestCountAuthData != null);
			return canChangeGuestCountAuthData != null;
		}

		/// <summary>
		/// Offers only guests that hold items, with the right guest preselected and at least one
		/// guest required. Cancelling or choosing nobody leaves the popup open. Otherwise the
		/// changes are applied and the popup closes with the chosen guest ids; billGuests tells the
		/// result whether those guests are billed or moved to a new order.
		/// </summary>
		private void OnCreateNewOrder(string title, bool billGuests)
		{
			var avaliableGuests = model.AvaliableGuests
				.Where(p => p.AvaliableItems.Any()).ToList();

			if (avaliableGuests.IsEmpty())
				return;

			IReadOnlyCollection<IGuestItem> selectedGuests;
			using (var chooser = ModelFactory.GetMultipleChooser(avaliableGuests, guest => guest.Name, 3, 1, int.MaxValue))
			{
				chooser.SetSelectedItems(model.RightGuest.AsSequence());
				selectedGuests = ViewManager.ShowMultipleChooserPopup(chooser, title, help: null);
			}

			if (selectedGuests.Count == 0)
				return;

			ClosePopup(ModelFactory.GetMoveDishesToAnotherGuestResultsModel(ApplyModelChanges().ToBaseOrder(), selectedGuests.Select(p => p.Id).ToList(), billGuests));
		}

		/// <summary>
		/// Applies time-dependent changes to a copy of the order without raising events, and
		/// reloads the model only when something changed.
		/// </summary>
		private void DoTimeDependedChanges(DateTime now)
		{
			var order = model.Order.CreateBuilder();

			if (!Services.Orders.DoTimeDependentChangesToOrder(order, now, raiseEvents: false))
				return;

			Log.DebugFormat("Updating order {0} by timer", model.Order.Id);

			model.Update(order.ToBaseOrder());
		}

		/// <summary>
		/// Asks how to split the item into two parts; a cancelled popup returns false, so the
		/// caller does not update the model. The source guest is found the same way as in OnSplit.
		/// </summary>
		private bool SplitItem(IDishItem sourceItem)
		{
			var targetGuestsWithSourceGuest = new[] { model.LeftGuest, model.RightGuest };

			var splitResult = ViewManager.ShowSplitProductPopup(
				sourceItem.Amount,
				targetGuestsWithSourceGuest.Length,
				true,
				sourceItem.FractionAmountForbidden);

			if (splitResult == null)
				return false;

			var parts = splitResult.Parts;
			var splitAmongGuests = splitResult.SplitAmongGuests;

			var sourceGuest = model.LeftGuest;
			if (!model.LeftGuest.SelectedItems.Any())
				sourceGuest = model.RightGuest;

			// Only the last part is removed from the source and given to the other guest; the rest
			// stays on the source item.
			if (splitAmongGuests)
			{
				// Put the last part to the other guest
				targetGuestsWithSourceGuest
					.First(i => !i.Equals(sourceGuest))
					.AddDishItem(sourceGuest.RemoveDishItem(sourceItem, parts.Last()), canMerge: false);
			}
			else
			{
				// Each part is removed and added back to the same guest without merging, so the
				// item becomes separate lines on one guest.
				foreach (var part in parts)
				{
					sourceGuest.AddDishItem(sourceGuest.RemoveDishItem(sourceItem, part), canMerge: false);
				}
			}

			return true;
		}

		private void AddGuest()
		{
			model.AddGuest();
		}

		/// <summary>
		/// Asks for confirmation only if the guest has items, naming the left guest, which receives
		/// them. The guest's items, apart from combo parts, move to the left guest; the guest is
		/// then removed from the model and remembered for ApplyModelChanges.
		/// </summary>
		private void RemoveGuest(IGuestItem guest)
		{
			if (guest.AvaliableItems.Any() && !MessageBox.ShowOkCancel(
				string.Format(
					MoveDishesToAnotherGuestLocalResources.RemoveGuestConfirmDialogMessage,
					model.LeftGuest.Name),
				MoveDishesToAnotherGuestLocalResources
					.RemoveGuestConfirmDialogTitle))
			{
				return;
			}
			Log.DebugFormat("Removing guest {0}", guest.Id);
			var items = GetAvaliableItemsWithoutComboParts(guest);
			model.LeftGuest.AddDishItems(guest.RemoveDishItems(items));
			model.RemoveGuest(guest);
			removedGuests.Add(guest.Id);
			LastGuestIdWithTransferredItems = model.LeftGuest.Id;
		}

		/// <summary>
		/// Items flagged as combo parts are left out of every "all items" move.
		/// </summary>
		private static List<IDishItem> GetAvaliableItemsWithoutComboParts(IGuestItem guest)
		{
			return guest.AvaliableItems.OfType<IDishItem>().Where(i => !i.IsComboPart).ToList();
		}

		/// <summary>
		/// Returns false for an empty list, so callers skip the model update and keep the last
		/// receiving guest unchanged.
		/// </summary>
		private bool MoveItems(IGuestItem targetGuest, IGuestItem sourceGuest, IReadOnlyCollection<IDishItem> items)
		{
			if (items.Count == 0)
				return false;

			targetGuest.AddDishItems(sourceGuest.RemoveDishItems(items));
			return true;
		}

		/// <summary>
		/// Same as the overload above, but moves the given amount of each item instead of the whole
		/// item.
		/// </summary>
		private bool MoveItems(IGuestItem targetGuest, IGuestItem sourceGuest, IReadOnlyCollection<IDishItem> items, decimal amount)
		{
			if (items.Count == 0)
				return false;

			targetGuest.AddDishItems(sourceGuest.RemoveDishItems(items, amount));
			return true;
		}

		/// <summary>
		/// Moves one unit and allows it to merge into a matching item on the target.
		/// </summary>
		private void MoveItem(IGuestItem targetGuest, IGuestItem sourceGuest, IDishItem item)
		{
			targetGuest.AddDishItem(sourceGuest.RemoveDishItem(item, decimal.One), true);
		}

		/// <summary>
		/// Chooses how much to move. Combos count as 0 toward the largest amount. If any item
		/// cannot be split and the largest amount is at most 1, the answer is 1 and no popup is
		/// shown. If every item can be split, a decimal popup is shown, limited by the largest
		/// amount and 0.001. Otherwise a whole-number popup is shown whose maximum is the largest
		/// amount truncated, so 2.5 allows 2.
		/// </summary>
		private static decimal? GetAmountToMove(IReadOnlyCollection<IDishItem> items)
		{
			var hasNotSplitableItems = items.Any(p => p.FractionAmountForbidden);
			var maxAmount = items.Max(p => p is IComboItem ? 0m : p.Amount);

			if (hasNotSplitableItems && maxAmount <= 1M)
				return 1M;

			if (!hasNotSplitableItems)
			{
				return ViewManager.ShowSimpleAmountEditPopup(
					OrderScreenLocalResources.QuantityViewTitle,
					MoveDishesToAnotherGuestLocalResources.AmountToMoveDialogTitle,
					null,
					maxAmount,
					0.001m,
					maxAmount,
					false,
					null);
			}

			var count = ViewManager.ShowGenericCountPopup(
				(int)maxAmount,
				null,
				MoveDishesToAnotherGuestLocalResources.AmountToMoveDialogTitle,
				false);

			return count;
		}

		/// <summary>
		/// Applies the summed moves to an order builder. It indexes the builder's items and combos
		/// by id and collects the ids of every item that belongs to a combo.
		/// </summary>
		private sealed class MoveDishHelper
		{
			private readonly IBaseOrderBuilder builder;
			private readonly IDictionary<Guid, IRootOrderItemBuilder> orderItems;
			private readonly IDictionary<Guid, IOrderComboBuilder> orderCombos;
			private readonly IReadOnlyCollection<Guid> allCombosItems;

			public MoveDishHelper(IBaseOrderBuilder builder)
			{
				this.builder = builder;
				orderItems = builder.Items.ToDictionary(p => p.Id, p => p);
				orderCombos = builder.Combos.ToDictionary(p => p.Id, p => p);
				allCombosItems = orderCombos.Values.SelectMany(i => i.OrderRootItemsByGroups.Values).ToArray();
			}

			/// <summary>
			/// Gives each target guest its amount of the entry: a combo moves as a combo; a dish entry's order items
			/// (those of combos move with their combo) go whole while they fit, the last one is split.
			/// </summary>
			public void MoveEntry(IDishEntry entry, IDictionary<Guid, decimal> movings)
			{
				if (entry is IComboEntry comboEntry)
				{
					MoveCombo(movings, comboEntry);
					return;
				}

				// Items of combos are skipped here because they move together with their combo.
				var searchItems = entry.Items.Where(id => !allCombosItems.Contains(id)).Select(id => new SearchItem(GetOrderItem(id))).ToList();
				// Each target guest takes items in order: whole items while they fit, and the item
				// where its amount runs out is split. For example, with items of 2 and 3 units and
				// moves {B: 1, C: 3}, B splits 1 off the first item; C takes its remaining 1
				// whole, then 2 split off the second item, which keeps 1. The loop stops when the
				// items run out, even if some amount is still left.
				foreach (var moving in movings)
				{
					var amountLeft = moving.Value;
					while (amountLeft > decimal.Zero && searchItems.Count > 0)
					{
						var item = searchItems[0];
						var movedAmount = Math.Min(item.Amount, amountLeft);
						MoveItem(item.Item, moving.Key, movedAmount);
						amountLeft -= movedAmount;
						if (movedAmount == item.Amount)
							searchItems.RemoveAt(0);
						else
							item.UpdateAmount();
					}
				}
			}

			/// <summary>
			/// The moved amount is cast to int. If it equals the combo's amount, the combo and its
			/// items change guest, and the items get new ranks in their current rank order.
			/// Otherwise the combo is reduced, and a copy with the moved amount is created for the
			/// target; each group's item has that amount split off, and the new item ids are
			/// assigned to the copy's groups.
			/// </summary>
			private void MoveCombo(IDictionary<Guid, decimal> movings, IComboEntry comboEntry)
			{
				var orderCombo = orderCombos[comboEntry.Id];
				var items = orderCombo.OrderRootItemsByGroups.ToDictionary(p => p.Key, p => (ICookingOrderItemBuilder)orderItems[p.Value]);

				foreach (var moving in movings)
				{
					var targetId = moving.Key;
					var amount = (int)moving.Value;

					if (orderCombo.Amount == amount)
					{
						orderCombo.GuestId = targetId;
						orderCombo.OrderRank = Services.Orders.GetNextOrderItemOrderRank(builder, targetId);
						foreach (var item in items.Values.OrderBy(p => p.OrderRank))
						{
							item.GuestId = targetId;
							item.OrderRank = Services.Orders.GetNextOrderItemOrderRank(builder, targetId);
						}
						continue;
					}

					orderCombo.Amount -= amount;

					var comboCopy = Services.DataFactory.CreateBuilder(Services.Orders.GetNewComboBasedOnExisting(orderCombo));

					comboCopy.GuestId = targetId;
					comboCopy.OrderRank = Services.Orders.GetNextOrderItemOrderRank(builder, targetId);
					comboCopy.Amount = amount;

					var newItems = new Dictionary<ComboGroupIdAndName, Guid>();
					foreach (var item in items)
					{
						var newItem = MoveItem(item.Value, targetId, amount);
						newItems.Add(item.Key, newItem.Id);
					}
					comboCopy.OrderRootItemsByGroups.Set(newItems);
					Services.Combo.AddCombo(builder, comboCopy);
				}
			}

			/// <summary>
			/// Keeps the amount still available on an item; UpdateAmount reads it again after a
			/// split.
			/// </summary>
			[DebuggerDisplay("{Item.Id}, {Amount}")]
			private sealed class SearchItem
			{
				public SearchItem(IRootOrderItemBuilder item)
				{
					this.Item = item;
					Amount = item.GetAmount();
				}

				public IRootOrderItemBuilder Item { get; }

				public decimal Amount { get; private set; }

				public void UpdateAmount()
				{
					this.Amount = Item.GetAmount();
				}
			}


			/// <summary>
			/// Moves the whole item when no amount is given, when the amount covers the item, or
			/// when the item is a time-pay service; in those cases it returns null. Otherwise it
			/// copies the item: the original keeps initialAmount minus amount, the copy gets amount
			/// and the new guest, and discounts are copied based on initialAmount. For example, an
			/// item of 5 and an amount of 2 leave 3 on the original and 2 on the returned copy.
			/// </summary>
			private ICookingOrderItemBuilder MoveItem(IRootOrderItemBuilder orderItem, Guid guestId, decimal? amount = null)
			{
				if (!amount.HasValue ||
					orderItem.GetAmount() <= amount.Value ||
					orderItem is ITimePayServiceOrderItem)
				{
					orderItem.GuestId = guestId;
					orderItem.OrderRank = Services.Orders.GetNextOrderItemOrderRank(builder, guestId);
					return null;
				}
				var isLegalWithUkraineFeatureAllowed =
					ServiceFactory.Instance.License.IsRegionalFeatureAllowed(
						RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);

				var o = (ICookingOrderItemBuilder)orderItem;
				var n = Services.Orders.GetCopyOfOrderItem(o);
				var initialAmount = o.GetAmount();

				if (isLegalWithUkraineFeatureAllowed)
				{
					//To split the product fiscally, we have to clear QRCode\Barcode info before split
					if (n is IProductOrderItemBuilder nAsProductOrderItemBuilder)
					{
						nAsProductOrderItemBuilder.SetMark(null);
						nAsProductOrderItemBuilder.IsCommodityMarkScanningSkipped = true;
					}
				}

				Services.Orders.ChangeCookingItemAmount(o, initialAmount - amount.Value);
				Services.Orders.ChangeCookingItemAmount(n, amount.Value);

				n.GuestId = guestId;
				n.OrderRank = Services.Orders.GetNextOrderItemOrderRank(builder, guestId);
				builder.Items.Add(n);

				Services.Orders.CopySelectivelyAppliedDiscounts(builder, n, initialAmount);
				return n;
			}

			/// <summary>
			/// Every id passed in must be an item of the builder; the dictionary indexer throws
			/// otherwise.
			/// </summary>
			private IRootOrderItemBuilder GetOrderItem(Guid p) => orderItems[p];

			private OrderProductState CalculateItemState(IRootOrderItemBuilder p) => p.CalculateItemState(builder.Status);
		}
	}
}
