/*
 * Merges another order into this one and splits order items, working on the order builder and this
 * model's guest and product collections together. MergeWith moves every guest of the source order,
 * with its items, into this order. It renumbers serve groups, clears discounts and customers, then
 * saves both orders in one call and refreshes both models from the saved entities. SplitProduct
 * detaches a single unit into a new item for the current guest and lets a callback veto it.
 * SplitItem divides one item into several parts by the given amounts, for the same guest or for
 * other guests. Each public method expects a lock token covering the orders it changes.
 */
using System;
using Brarovo.CashServer.Services;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using log4net;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.CurrentDevice;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cancellations;
using Brarovo.CashServer.Services.Data.Customers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Customers;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.FalseCheck;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.CashServer.Services.OfdCheckDiagnostics;
using Brarovo.CashServer.Services.WastagesModel;
using Brarovo.Data.MarkingCodeIntroduction;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using IxteMex.Api.Attributes;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Localization;
using IxteMex.Api.Data.Options;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Orders.Entries;
using IxteMex.Api.Data.View;
using IxteMex.Api.UI;
using IxteMex.Common.Business;
using IxteMex.Common.Controls.Contracts;
using IxteMex.Common.UI.MasterDetail.Contracts;
using IxteMex.Localization.Data.DataResources;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Discounts;
using Brarovo.CashServer.Services.FiscalCheck;
using Brarovo.Data;
using IxteMex.BackOffice.Models;
using IxteMex.Common;
using IxteMex.Common.Business.Scriptable;
using IxteMex.Common.Business.TableOccupation;
using IxteMex.Common.FrontEntities.Payments;
using IxteMex.Common.Interfaces;
using IxteMex.Common.UI.MasterDetail;
using IxteMex.Common.UI.WorkScreens;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ViewInterfaces;
using IxteMex.Common.DataVerification;
using IxteMex.Model.Collections;
using IxteMex.Model.Utils;
using IxteMex.Model.ViewControllers.Modal;
using IxteMex.Model.Suspension;
using IxteMex.Model.Modes.Modifiers;
using IxteMex.Common.Attributes;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.Navigation;
using IxteMex.Common.Ui.Navigation.Transitions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Softphone.Api;
using static System.Linq.EnumerableEx;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using ICookingOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder;
using IProductOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder;
using Brarovo.CashServer.Services.EntityBuilders.Common.Options;
using Brarovo.CashServer.Services.Data.Discounts.DeliveryPromotions;
using Brarovo.FiscalPrinterSpecialCard;
using IxteMex.Api.Data.DeliveryPromotions;
using IxteMex.Common.Ui.MvcFramework.ViewModels.TransitionData;
using IxteMex.Common.Ui.MvcFramework.Utils;
using IxteMex.Model.Controllers.Remote;
using IxteMex.Model.Data;
using IxteMex.Model.Data.DiscountEvents;
using IxteMex.Model.Data.PrintDocument;
using IxteMex.Model.Data.OrderEvents;
using IxteMex.Model.MarkingCodes;
using Brarovo.Data.MarkingCodeIntroduction.MarkingModel;
using Brarovo.Data.MarkingCodeIntroduction.MarkingModel.Introduction;
using Brarovo.Data.MarkingCodeIntroduction.MarkingModel.Refund;
using Brarovo.Data.MarkingCodeIntroduction.MarkingModel.ResultCheck;
using Brarovo.Data.MarkingCodeIntroduction.MarkingModel.IntroductionStatus;
using Brarovo.Data.MarkingCodeIntroduction.MarkingModel.Exceptions;
using Brarovo.CashServer.Services.DataTransferContract.DTO;
using IxteMex.Model.Utils.MarkingCodes;


namespace IxteMex.Model {
	// Constructor is internal for now.
	// Call Services.Orders.CreateNewOrder method to get new order model.
	internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel
	{
		/// <summary>
		/// The source order is cast to OrderModel, so any other IOrderModel implementation fails
		/// with InvalidCastException once the checks below pass. cookingPlaceDictionary is only
		/// passed on to AddGuest for the guests that are moved.
		/// </summary>
		public void MergeWith(IOrderModel order, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace, IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary)
		{
			// The token must cover both orders before any state is read or changed.
			token.VerifyLock(this, order);

			// At most one of the two orders may be a banquet. If only the source is one, its
			// banquet is moved to this order further down.
			if (order.ReserveId != Guid.Empty && ReserveId != Guid.Empty)
				throw new InvalidOperationException("Cannot merge two banquet orders.");

			// The limit applies only when the default cash register reports OFD 1.2 or higher. The
			// two counts are added, so 100 codes here plus 28 in the source gives 128 and the
			// merge is refused, while 100 plus 27 is allowed.
			if (Services.LocalDevices.DefaultCashRegister is { IsOfdVersion12OrHigher: true } &&
			    BaseOrder.CountPotentialOrExistNotDeletedCodes() + order.Builder.CountPotentialOrExistNotDeletedCodes() >= 128)
				throw new OrderMarkLimitReachedException();

			var sourceOrder = (OrderModel)order;

			//fixed Initial thread safety exception during merge
			var guestsForAdd = sourceOrder.guests.ToArray();

			// Both orders stay in batch update until they are saved and refreshed at the end.
			using (InBatchUpdate(token)) // To not trigger OrderModel.Update while updating IOrderItemModel in OrderItem models.
			using (sourceOrder.InBatchUpdate(token)) {

				// When a bill was cancelled without confirmation on either side, the flag is
				// cleared and the confirmed sums are reset on that builder's items.
				if (Builder.BillCancelledWithoutConfirmation) {
					Builder.BillCancelledWithoutConfirmation = false;
					Services.Orders.ResetConfirmedResultSums(Builder.Items); //not going to calculate anything, just reset marks - let visitor do the job
				}
				if (sourceOrder.Builder.BillCancelledWithoutConfirmation) {
					sourceOrder.Builder.BillCancelledWithoutConfirmation = false;
					Services.Orders.ResetConfirmedResultSums(sourceOrder.Builder.Items); //not going to calculate anything, just reset marks - let visitor do the job
				}
				// TFS 21338	
				Services.Discounts.ResetOrder(sourceOrder.Builder, false);

				// Only when this order has no reservation does the source's banquet move here. The
				// banquet check above rules out both orders having one.
				if (ReserveId == Guid.Empty) {
					order.MoveBanquetTo(this, token);
				}

				// The initial guest counts add up, so 2 guests here and 3 in the source give 5.
				SetInitialGuestCount(InitialGuestCount + sourceOrder.InitialGuestCount, token);
				using (guests.InTransaction())
				using (products.InTransaction())
				using (productsWithCompounds.InTransaction())
				using (productsWithCompoundsAndCombos.InTransaction())
				using (combos.InTransaction())
				using (sourceOrder.guests.InTransaction())
				using (sourceOrder.products.InTransaction())
				using (sourceOrder.productsWithCompounds.InTransaction())
				using (sourceOrder.productsWithCompoundsAndCombos.InTransaction())
				using (sourceOrder.combos.InTransaction()) {
					// Do is lazy, so each guest is removed from the source builder and model only
					// as the ForEach enumerates it. Items with serve group 0 keep it. Every other
					// old group number gets a single value from Builder.GetNextServeGroupNumber,
					// requested in ascending order of the old number. Items that shared a group in
					// the source therefore still share one here, and the relative order of the
					// groups is kept.
					guestsForAdd
						.Do(guest => Services.Orders.RemoveGuest(sourceOrder.Builder, guest.BaseOrderGuest))
						.Do(guest => sourceOrder.RemoveGuest(guest, false))
						.SelectMany(
							guest =>
								guest.Products.OfType<IOrderItemProductModel>().Select(product => product.ProductOrderItem).Concat<ICookingOrderItemBuilder>(
									guest.ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Select(compound => compound.CompoundOrderItem)))
						.Where(orderItem => orderItem.ServeGroupNumber != 0)
						.GroupBy(orderItem => orderItem.ServeGroupNumber)
						.OrderBy(group => group.Key)
						.Select(group => new { OrderItems = group.AsEnumerable(), newServeGroupNumber = Builder.GetNextServeGroupNumber() })
						.ForEach(x =>
							x.OrderItems.ForEach(orderItem => orderItem.ServeGroupNumber = x.newServeGroupNumber));

					// Each guest is added to this order's builder and then to this model, with the
					// same item objects whose serve groups were just renumbered.
					guestsForAdd
						.Do(guest => Services.Orders.AddGuest(Builder, guest.BaseOrderGuest))
						.ForEach(guest => AddGuest(guest, token, cookingPlaceDictionary));

					// The source order now has no guests, so it gets a fresh guest, which becomes
					// its selected item.
					sourceOrder.SelectedItem = sourceOrder.CreateGuest(token);
				}

				// Merging discounts among orders causes several strange side-effects.
				// First, when discounts are applied, kitchen doesn't get new orders to print, because the only thing changed is discoutn entry on the bill.
				// Second, order memo is cleared, since modified order with merged items is supposed to be completely new.
				// Even if MergeWith was called from Builder.UpdateTableOrder, discounts still must be cleared and order memo empty for two reasons:
				// The server gets unclear request on DiscountItems save, which contradicts bill state - one containing new items, but not affected by source order advances.
				// Third, the external system gets new discounts on the same entries, but also gets the same entries sent to kitchen with the old discount.
				ClearDiscountsAndCustomers();

				// Ownership of RemovedOrderItems will be lost, but this order will be uploaded to the server, so we'll get it anyway.
				CollectionHelper.AddRange(Builder.RemovedOrderItems, sourceOrder.Builder.RemovedOrderItems);
				// The source list is cleared after copying, so removed items are not reported by
				// both orders.
				sourceOrder.Builder.RemovedOrderItems.Clear();
				var sourceOrderEntity = sourceOrder.Builder.ToBaseOrder();
				var targetOrderEntity = Builder.ToBaseOrder();
				// Both entities are saved in a single call, so the server gets the emptied source
				// and the merged target together.
				Services.FrontEntities.Save(true, token, new IFrontEntity[] { sourceOrderEntity, targetOrderEntity });
				// The models are refreshed from the entities that were saved, not from later
				// builder state.
				sourceOrder.Update(sourceOrderEntity);
				Update(targetOrderEntity);
			}
		}

		/// <summary>
		/// additionalAction gets the new unit before the original is touched. If it returns false,
		/// the new item is removed and the method returns null.
		/// </summary>
		public IOrderItemProductModel SplitProduct(IOrderItemProductModel product, Func<IOrderItemProductModel, bool> additionalAction, ILockedObjectsToken token)
		{
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			if (!products.Contains(product)) {
				throw new ArgumentException("Product not in Products collection", "product");
			}
			// Only products without modifiers can be split, because the copy is made from the
			// product's order item alone.
			if (product.Modifiers.Count > 0) {
				throw new ArgumentException("Can't split product with modifier(s)", "product");
			}
			token.VerifyLock(this);

			// The copy gets amount 1 and is assigned to the current guest. This guest may differ
			// from the guest of the original product.
			var newProductOrderItem = Services.Orders.GetCopyOfOrderItem(product.ProductOrderItem.ToProductOrderItem());

			Services.Orders.ChangeCookingItemAmount(newProductOrderItem, 1M);
			newProductOrderItem.GuestId = CurrentGuest.BaseOrderGuest.Id;
			Services.Orders.AddItem(Builder, newProductOrderItem);

			// The new model is created and updated from the builder item right away, so the
			// callback sees a complete product.
			var newProduct = new OrderItemProductModel(newProductOrderItem.Id, newProductOrderItem, this);
			newProduct.Update(newProductOrderItem, Builder.Status);

			Log.DebugFormat("SplitProduct: calling additionalAction for new item {0} ('{1}', order {2})", newProductOrderItem.Id, product.Name, Id);
			// The rollback happens before any discount or amount change, so the order returns to
			// its earlier state apart from the builder add and remove calls.
			if (!additionalAction(newProduct)) {
				Log.DebugFormat("SplitProduct: additionalAction cancelled for item {0}, rolling back", newProductOrderItem.Id);
				Services.Orders.RemoveItem(Builder, newProductOrderItem, false);
				newProduct.Dispose();
				return null;
			}
			Log.DebugFormat("SplitProduct: additionalAction succeeded for item {0}", newProductOrderItem.Id);

			// The discount list is copied with ToList before updates are made to it. Each simple
			// discount that applies to the original entry also gets the new entry, with the same
			// amount. For example, an entry mapped to 3 adds newId -> 3.
			foreach (var item in DiscountItems.OfType<ISimpleDiscountItem>().ToList()) {
				decimal itemAmount;
				if (item.ApplicableEntryIds == null || !item.ApplicableEntryIds.TryGetValue(product.ProductOrderItem.Id, out itemAmount)) {
					continue;
				}

				var applicableEntryIds = item.ApplicableEntryIds.ContinueWith(new KeyValuePair<Guid, decimal>(newProductOrderItem.Id, itemAmount));
				Services.Discounts.UpdateApplicableEntries(Builder, item, applicableEntryIds);
			}

			// The original loses one unit (for example 3 becomes 2). The new product is added, and
			// the order is saved within one batch update.
			using (InBatchUpdate(token)) {
				product.ChangeAmount(product.Amount - 1);
				AddProduct(newProduct, token);
				Save(token);
			}

			return newProduct;
		}

		/// <summary>
		/// amounts[0] becomes the new amount of the original item, and each later amount becomes a
		/// new copy. With amounts {1, 2, 0.5}, the original becomes 1 and copies of 2 and 0.5 are
		/// created.
		/// </summary>
		public void SplitItem(IOrderItemProductModel product, decimal[] amounts, bool splitAmongGuests, ILockedObjectsToken token)
		{
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			if (!products.Contains(product)) {
				throw new ArgumentException("Product not in Products collection", "product");
			}
			if (amounts == null) {
				throw new ArgumentNullException("amounts");
			}
			// At least two amounts are required, because the first one always stays on the
			// original.
			if (amounts.Length <= 1) {
				throw new ArgumentException("Invalid amounts length", "amounts");
			}
			// With splitAmongGuests, each copy goes to a different other guest. If the product's
			// guest is in the collection, this check leaves at least amounts.Length - 1 other
			// guests, which is enough for otherGuests[i] below.
			if (splitAmongGuests && amounts.Length > guests.Count) {
				throw new ArgumentException("Amounts length greater than guests count", "amounts");
			}
            // When this regional feature is allowed, the copies are created without the original's
            // marking codes.
            bool skipCopyMarkingCode = ServiceFactory.Instance.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);

			using (InBatchUpdate(token)) {
				// Создаем новые блюда на 2 и больше порций от количества
				var newProducts = amounts.Skip(1)
					.Select(amount =>
						CreateItemCopy(product, amount, skipCopyMarkingCode, false, token: token))
					.ToList();

				// Количество исходного блюда уменьшается на количество отделяемой порции исходной позиции.
				product.ChangeAmount(amounts[0]);

				// The copies take the first other guests in collection order, one per copy,
				// skipping the product's own guest.
				if (splitAmongGuests) {
					var otherGuests = guests
						.Where(g => g != product.Guest)
						.Take(newProducts.Count)
						.ToList();

					// Each copy is ranked after the existing items of the guest it moves to.
					for (var i = 0; i < newProducts.Count; i++) {
						newProducts[i].BaseOrderItem.OrderRank = Services.Orders.GetNextOrderItemOrderRank(Builder, otherGuests[i].Id);
						newProducts[i].Guest = otherGuests[i];
					}
				}
				else {
					// Without splitAmongGuests, every copy stays with the original guest and is
					// ranked after that guest's existing items, in amounts order.
					foreach (var item in newProducts) {
						item.BaseOrderItem.OrderRank = Services.Orders.GetNextOrderItemOrderRank(Builder, product.Guest.Id);
						item.Guest = product.Guest;
					}
				}

				// The confirmed sums are only recalculated when the bill was cancelled without
				// confirmation, because the item amounts have just changed.
				if (Builder.BillCancelledWithoutConfirmation) {
					Services.Orders.RecalculateConfirmedResultSums(Builder);
				}

				// The event gets the original item's entries first, followed by the entries of
				// each copy in amounts order.
				Save(token);
				// Для плагинов и обработке в других модулях, кроме kitchenPrint
				Services.FrontEvents.FireSplitOrderItem(Builder, newProducts
						.SelectMany(p => p.BaseOrderItem.GetLinearEventEntries(p.Order.OrderPrices))
						.StartWith(product.BaseOrderItem.GetLinearEventEntries(product.Order.OrderPrices).ToArray())
						.ToList());

				// The log line lists every amount, including the one kept by the original,
				// separated by "; ".
				Log.InfoFormat("Order item '{0}' splited{1} in parts: {2}",
					product.Name,
					splitAmongGuests ? " among guests" : string.Empty,
					amounts.Select(a => a.ToString()).Join("; "));
			}
		}
	}
}
