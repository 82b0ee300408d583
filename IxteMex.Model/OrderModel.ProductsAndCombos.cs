/*
 * Keeps the order's item collections in step as products, compounds and combos are added, removed
 * or deleted. Each item sits in several parallel views: products holds root items,
 * productsWithCompounds adds compounds, productsForCourseView feeds the course view, and
 * productsWithCompoundsAndCombos holds combos plus only those items that belong to no combo. Items
 * rebuilt from the base order enter through the FromBaseOrder methods, while AddProduct and
 * AddCombo also react when the order gets its first undeleted item. Removal first goes through the
 * order service and then drops the item from each view. DeleteProduct either removes a newly added
 * item outright or marks a saved one deleted, then saves under the lock token.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AnalyticsModel.Sales;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.OrderCheckStatus;
using Brarovo.CashServer.Services.Data.OrderStateRules;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Statuses;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.PrintFlags;
using Brarovo.CashServer.Services.Data.ProductItems;
using Brarovo.CashServer.Services.Data.Receipts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Model;
using Brarovo.Data.Model.Layouts;
using Brarovo.EKLZEmulation.Data.Models;
using Brarovo.Framework.Autofac;
using IxteMex.Common.ExecutionStrategy;
using IxteMex.Common.Remote;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Modularity;
using IxteMex.Common.Ui.DependencyTracking;

namespace IxteMex.Model
{
	internal sealed partial class OrderModel : DisposableModelBase<OrderModel>
	{
		/// <summary>
		/// Tears a combo down in three stages: its child products, then its child compounds, then
		/// the combo itself. Each stage runs inside InTransaction blocks on just the collections
		/// that stage edits.
		/// </summary>
		private void RemoveCombo([NotNull]IOrderItemComboModel combo, bool sendItemSaleEventForRemovedItemsOnOrderClosed)
		{
			using (products.InTransaction())
			using (productsWithCompounds.InTransaction())
			using (productsWithCompoundsAndCombos.InTransaction())
				foreach (var product in combo.Children.OfType<IOrderItemProductModel>())
					RemoveProduct(product, sendItemSaleEventForRemovedItemsOnOrderClosed);
			using (productsWithCompounds.InTransaction())
			using (productsWithCompoundsAndCombos.InTransaction())
				foreach (var compound in combo.Children.OfType<IOrderItemCompoundModel>())
					RemoveCompound(compound, sendItemSaleEventForRemovedItemsOnOrderClosed);
			// The combo entry is removed last, after every child has already gone through the
			// order service.
			using (productsWithCompoundsAndCombos.InTransaction())
			using (combos.InTransaction())
				RemoveCombo(combo);
		}

		[SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
		private void AddProduct([NotNull]IOrderItemWithChildrenModelBase product, [NotNull]ILockedObjectsToken token)
		{
			// Taken before the add so the check below fires only when the order goes from zero
			// undeleted items to at least one.
			var oldCount = NotDeletedProductsWithCompounds.Count;
			product.Order = this;
			products.Add(product);
			productsWithCompounds.Add(product);
			productsForCourseView.Add(product);
			// A product that belongs to a combo is not listed on its own in
			// productsWithCompoundsAndCombos, because the combo entry stands for it.
			if (!(product is IOrderItemProductModel productModel && productModel.Combo != null))
				productsWithCompoundsAndCombos.Add(product);
			product.UpdateSalePrice();
			// Example: the first product added to an empty table-service order gives oldCount 0
			// and then a count of 1, so ClearOpenDate runs, the order is repositioned among opened
			// orders and the waiter switches to the current user. This is skipped while IsUpdating
			// is set, for delivery orders, and for other routines unless the order is fast food.
			if (oldCount == 0 && NotDeletedProductsWithCompounds.Count > 0 && !IsUpdating && !IsDeliveryOrder &&
			    (Routine == CashServerRoutine.TableService || IsFastFoodOrder))
			{
				ClearOpenDate();
				ModelFactory.AllOrders.UpdatePositionAtOpenedOrders(this);
				if (Waiter.Id != CurrentUser.Id)
					ChangeWaiter(ModelFactory.AllWaiters.Waiters.GetById(CurrentUser.Id), token);
			}
		}

		private void RemoveProduct(IOrderItemWithChildrenModelBase product, bool sendItemSaleEventForRemovedItemsOnOrderClosed)
		{
			// Every edit below runs with tracking of this order suspended.
			using (Tracker.WithoutTrackingOf(this))
			{
				// The service removal runs before the local views change, and the event flag is
				// passed through unchanged.
				Services.Orders.RemoveItem(Builder, product.BaseOrderItem, sendItemSaleEventForRemovedItemsOnOrderClosed);
				products.Remove(product);
				productsWithCompounds.Remove(product);
				// Combo members were never added to this collection, so membership is checked
				// first.
				if (productsWithCompoundsAndCombos.Contains(product))
					productsWithCompoundsAndCombos.Remove(product);
				if (productsForCourseView.Contains(product))
				{
					productsForCourseView.Remove(product);
					// Only products carry a course here; time-pay items skip the course cleanup.
					if (product is IOrderItemProductModel productModel)
						RemoveCourseIfNeed(productModel.GetCourse());
				}
			}
		}

		private void RemoveCompound(IOrderItemCompoundModel compound, bool sendItemSaleEventForRemovedItemsOnOrderClosed)
		{
			using (Tracker.WithoutTrackingOf(this))
			{
				Services.Orders.RemoveItem(Builder, compound.CompoundOrderItem, sendItemSaleEventForRemovedItemsOnOrderClosed);
				productsWithCompounds.Remove(compound);
				if (productsWithCompoundsAndCombos.Contains(compound))
					productsWithCompoundsAndCombos.Remove(compound);
				if (productsForCourseView.Contains(compound))
				{
					productsForCourseView.Remove(compound);
					RemoveCourseIfNeed(compound.GetCourse());
				}
			}
		}

		private void RemoveCombo(IOrderItemComboModel combo)
		{
			using (Tracker.WithoutTrackingOf(this))
			{
				//Пока служба не умеет принимать IOrderComboBuilder, удаляем вручную
				var deletedOrderCombo = Builder.Combos.SingleOrDefault(i => combo.Id == i.Id);
				if (deletedOrderCombo != null)
					Builder.Combos.Remove(deletedOrderCombo);
				combos.Remove(combo);
				productsWithCompoundsAndCombos.Remove(combo);
			}
		}

		/// <summary>
		/// Unlike AddProduct, this touches neither the open date nor the waiter; it only builds the
		/// model from the builder and registers it in the views.
		/// </summary>
		private void AddProductFromBaseOrder([NotNull]IRootOrderItemBuilder baseOrderItem, [NotNull]IOrderPrices orderPrices)
		{
			IOrderItemWithChildrenModelBase itemModel;
			if (baseOrderItem is IProductOrderItemBuilder productOrderItem)
			{
				var itemProductModel =
					new OrderItemProductModel(productOrderItem.Id, productOrderItem, this);
				itemProductModel.Update(productOrderItem, Builder.Status, orderPrices);
				itemModel = itemProductModel;
			}
			else
			{
				// Any root item that is not a product builder is assumed to be a time-pay service,
				// and any other type fails this cast.
				var timePayItem = (ITimePayServiceOrderItemBuilder)baseOrderItem;
				var itemTimeModel =
					new OrderItemTimePayServiceModel(timePayItem.Id, timePayItem, this);
				itemTimeModel.Update(timePayItem, Builder.Status, orderPrices);
				itemModel = itemTimeModel;
			}

			products.Add(itemModel);
			productsWithCompounds.Add(itemModel);
			productsForCourseView.Add(itemModel);

			if (itemModel is IOrderItemProductModel productModel)
				AddCourseIfNeed(productModel.GetCourse(), true);

			// The same combo exclusion as in AddProduct applies, so rebuilt combo members stay out
			// of the top-level collection.
			if (!(itemModel is IOrderItemProductModel productM && productM.Combo != null))
				productsWithCompoundsAndCombos.Add(itemModel);
			itemModel.Order = this;
		}

		private void AddCompoundFromBaseOrder([NotNull]ICompoundOrderItemBuilder compoundOrderItem, [NotNull]IOrderPrices orderPrices)
		{
			// Only orderPrices is null-checked at run time; compoundOrderItem is relied on through
			// its attribute.
			if (orderPrices == null)
				throw new ArgumentNullException(nameof(orderPrices));

			var compoundModel = new OrderItemCompoundModel(compoundOrderItem.Id, compoundOrderItem, this);
			compoundModel.Update(compoundOrderItem, Builder.Status, orderPrices);

			productsWithCompounds.Add(compoundModel);
			productsForCourseView.Add(compoundModel);

			AddCourseIfNeed(compoundModel.GetCourse(), true);

			// A compound that belongs to a combo stays out of the top-level collection.
			if (compoundModel.Combo == null)
				productsWithCompoundsAndCombos.Add(compoundModel);
			compoundModel.Order = this;
		}

		public void DeleteProduct(
			[NotNull] IOrderItemWithChildrenModelBase productModel, [NotNull] ILockedObjectsToken token)
		{
			if (productModel == null)
				throw new ArgumentNullException(nameof(productModel));
			if (!products.Contains(productModel))
				throw new ArgumentException("Product not in Products collection", nameof(productModel));
			// The lock is checked after argument validation and before any change is made.
			token.VerifyLock(this);

			// Captured before anything changes and handed to Save.
			bool isAlreadyPrinted = productModel.IsPrinted;
			using (InBatchUpdate(token))
			{
				// A newly added item is reported as deleted for itself and all included children,
				// then removed and disposed. A saved item is only marked deleted together with its
				// undeleted modifiers, comment and mix, so it stays in the collections. An item
				// already in a bill is rejected.
				if (productModel.State == OrderProductState.Added)
				{
					// Read once and reused for every entry in the loop.
					var orderPrices = OrderPrices;
					productModel.BaseOrderItem.WithIncludedChildren()
						.ForEach(entry => Services.Orders.NewEntryDeleted(Builder, entry, orderPrices));
					RemoveProduct(productModel, true);
					productModel.Dispose();
				}
				else if (productModel.State != OrderProductState.InBill)
				{
					foreach (var modifierModel in productModel.LinearChildrenWithDish.Where(m => !m.Deleted))
					{
						DeleteModifier(modifierModel, token);
					}
					if (productModel is IOrderItemProductModel productItemModel)
					{
						if (productItemModel.Comment != null)
							productItemModel.Comment.SetDeleted();

						if (productItemModel.Mix != null)
							productItemModel.Mix.SetDeleted();
					}
					productModel.SetDeleted();
				}
				else
					throw new ArgumentException(
						$"Deleting item with state {productModel.State} is not supported.", nameof(productModel));

				// Set to false for delivery and banquet orders and true for all others, before the
				// save.
				NeedToClearDiscountsIfOrderIsEmpty = !IsDeliveryOrder && !BaseOrder.IsBanquetOrder();
				Save(token, isAlreadyPrinted, true);
			}
		}

		/// <summary>
		/// Detaches a compound or product from its combo and puts it back in the top-level
		/// collection. It returns the detached item, or null when the item is neither kind or
		/// belongs to no combo.
		/// </summary>
		public IOrderItemModel RemoveFromCombo([NotNull] IOrderItemModel item)
		{
			if (item is IOrderItemCompoundModel compoundModel && compoundModel.Combo != null)
			{
				compoundModel.RemoveFromCombo();
				productsWithCompoundsAndCombos.Add(compoundModel);
				return compoundModel;
			}

			if (item is IOrderItemProductModel productModel && productModel.Combo != null)
			{
				productModel.RemoveFromCombo();
				productsWithCompoundsAndCombos.Add(productModel);
				return productModel;
			}

			return null;
		}

		/// <summary>
		/// The combo joins only combos and productsWithCompoundsAndCombos, and afterwards the same
		/// first-item check as in AddProduct runs.
		/// </summary>
		private void AddCombo([NotNull] IOrderItemComboModel combo, [NotNull] ILockedObjectsToken token)
		{
			var oldCount = NotDeletedProductsWithCompounds.Count;
			combo.Order = this;
			combos.Add(combo);
			productsWithCompoundsAndCombos.Add(combo);
			if (oldCount == 0 && NotDeletedProductsWithCompounds.Count > 0 && !IsUpdating && !IsDeliveryOrder &&
			    (Routine == CashServerRoutine.TableService || IsFastFoodOrder))
			{
				ClearOpenDate();
				ModelFactory.AllOrders.UpdatePositionAtOpenedOrders(this);
				if (Waiter.Id != CurrentUser.Id)
					ChangeWaiter(ModelFactory.AllWaiters.Waiters.GetById(CurrentUser.Id), token);
			}
		}
	}
}
