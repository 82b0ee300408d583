/*
 * Contracts for a screen that moves dishes between guests of one order. The top model holds the
 * order, the available guests and a left and a right guest. Its Can flags govern each move, split
 * and guest action. Each guest keeps a list of dish entries with selection, prices and a total
 * cost. Removal methods return dish items, the same type AddDishItem and AddDishItems accept, and
 * dish items can be split by amount and merged. A results model reports the order, the guests that
 * changed and whether guest billing continues.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Attributes;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	[RequiresProxy(EntityProxyFactoryName = "MoveDishesToAnotherGuestViewService.GuestItemProxyFactory")]
	public interface IGuestItem : IDisposable
	{
		Guid Id { get; }

		/// <summary>
		/// The list holds IDishListItem, so it can mix top-level dishes and their components, as
		/// IsTopLevel and Components indicate.
		/// </summary>
		ObservableCollectionEx<IDishListItem> AvaliableItems { get; }

		void SelectAll();
		void UnselectAll();

		/// <summary>
		/// The current time is passed in, together with the order and its prices, instead of being
		/// read inside the method.
		/// </summary>
		void UpdatePrices(IBaseOrderEntity baseOrder, IOrderPrices prices, DateTime now);

		/// <summary>
		/// Only the single-item add takes a canMerge flag; the bulk AddDishItems has no such
		/// option.
		/// </summary>
		void AddDishItem(IDishItem itemToAdd, bool canMerge);
		void AddDishItems(IReadOnlyCollection<IDishItem> itemsToAdd);
		/// <summary>
		/// Three removal overloads: one item by amount, several items by one shared amount, and
		/// several items with no amount. Each returns the removed dish items.
		/// </summary>
		IDishItem RemoveDishItem(IDishItem itemToRemove, decimal amount);
		IReadOnlyCollection<IDishItem> RemoveDishItems(IReadOnlyCollection<IDishItem> items, decimal amount);
		IReadOnlyCollection<IDishItem> RemoveDishItems(IReadOnlyCollection<IDishItem> items);

		string Name { get; }

		/// <summary>
		/// Two independent flags, so one guest can be marked for the left side, the right side,
		/// both or neither.
		/// </summary>
		bool IsLeftSelected { get; set; }
		bool IsRightSelected { get; set; }

		IReadOnlyCollection<IDishItem> SelectedItems { get; }

		decimal TotalCost { get; }
	}

	[RequiresProxy(EntityProxyFactoryName = "MoveDishesToAnotherGuestViewService.MoveDishesToAnotherGuestModelProxyFactory")]
	public interface IMoveDishesToAnotherGuestModel : IDisposable
	{
		ObservableCollectionEx<IGuestItem> AvaliableGuests { get; }
		/// <summary>
		/// Settable pair that the directional flags CanMoveToRightGuest and CanMoveToLeftGuest
		/// refer to.
		/// </summary>
		IGuestItem LeftGuest { get; set; }
		IGuestItem RightGuest { get; set; }

		IBaseOrderEntity Order { get; }

		bool IsOrderControlButtonsVisible { get; }

		bool CanMoveToRightGuest { get; }
		bool CanMoveToLeftGuest { get; }
		bool CanMoveAllToLeft { get; }
		bool CanMoveAllToRight { get; }
		bool CanMoveByOne { get; }
		bool CanMoveMultiple { get; }

		bool CanSplitIntoEqualParts { get; }

		bool CanSplit { get; }
		bool CanMoveGuestToNewOrder { get; }
		bool CanAddGuest { get; }
		bool CanRemoveGuest { get; }

		/// <summary>
		/// A flag for two-guest mode, exposed beside AvailableGuests, AddGuest and RemoveGuest.
		/// </summary>
		bool TwoGuestsModel { get; }

		bool HasAnyItemWithOpenPriceConflict { get; }

		/// <summary>
		/// The order parameter defaults to null, so Update can be called with no argument.
		/// </summary>
		void Update(IBaseOrderEntity order = null);

		void AddGuest();
		void RemoveGuest(IGuestItem guest);

		/// <summary>
		/// The guest-count permission is set through this method, while CanAddGuest and
		/// CanRemoveGuest are read-only.
		/// </summary>
		void SetAccessToChangeGuestsCount(bool canChangeGuestCount);
	}

	public interface IMoveDishesToAnotherGuestResultsModel
	{
		/// <summary>
		/// Проуктовый счет, в котором необходимо вносить изменения после перемещения блюд между гостями
		/// </summary>
		IBaseOrderEntity Order { get; }
		/// <summary>
		/// Гости, с которыми произошли изменения
		/// </summary>
		IReadOnlyCollection<Guid> Guests { get; }
		/// <summary>
		/// <code>True</code> для продолжения работы с разделением между гостями
		/// <code>False</code> для выполнения переноса позиций и возвращением к итоговому счету
		/// </summary>
		bool BillGuests { get; }

		Guid LastGuestIdWithTransferredItems { get; }
	}

	public interface IDishEntry
	{
		/// <summary>
		/// Items lists Guids, while DishId and SourceGuestId identify the dish and the guest it
		/// came from.
		/// </summary>
		IReadOnlyCollection<Guid> Items { get; }
		Guid SourceGuestId { get; }
		Guid DishId { get; }
	}

	[RequiresProxy(EntityProxyFactoryName = "MoveDishesToAnotherGuestViewService.DishListItemProxyFactory")]
	public interface IDishListItem
	{
		Guid Id { get; }
		bool IsSelected { get; set; }
		bool IsTopLevel { get; }
		bool IsComboPart { get; }
		bool HasDiscounts { get; }

		IReadOnlyCollection<IDishListItem> Components { get; }

		decimal Amount { get; }
		string Name { get; }
		decimal Price { get; }
	}

	[RequiresProxy(EntityProxyFactoryName = "MoveDishesToAnotherGuestViewService.DishItemProxyFactory")]
	public interface IDishItem : IDishListItem
	{
		IDishEntry DishEntry { get; }

		bool CanSplit { get; }
		/// <summary>
		/// CanSplit and FractionAmountForbidden are separate flags a caller can check before
		/// calling Split with a decimal amount.
		/// </summary>
		bool FractionAmountForbidden { get; }

		IDishItem SplittedFrom { get; }

		/// <summary>
		/// Receives a discount amount for each dish entry, along with prices and the current time.
		/// </summary>
		void Update(IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now);

		/// <summary>
		/// Split returns a new IDishItem for the given amount, and SplittedFrom is typed to hold a
		/// dish item.
		/// </summary>
		IDishItem Split(decimal amountToSplit);

		void Merge(IDishItem item);
	}

	public interface ICompoundItem : IDishItem
	{
		bool IsFullCompoundItem { get; }
	}

	public interface ICompoundComponentItem : IDishListItem
	{
		bool IsPrimaryComponent { get; }
	}

	/// <summary>
	/// Extends the dish entry with an Id of its own for the combo.
	/// </summary>
	public interface IComboEntry : IDishEntry
	{
		Guid Id { get; }
	}
}
