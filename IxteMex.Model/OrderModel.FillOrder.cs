/*
 * Brings the order model's live collections of guests, combos, products and compound items into
 * line with the current state of Builder, and decides whether the order may still be edited.
 * UpdateGuestsAndProducts matches builder entries to existing models by id, wraps large batches of
 * changes in collection transactions, and then calls FillOrder. FillOrder updates the matched
 * models, adds new guests, drops models the builder no longer holds and re-ranks the items.
 * Removed models are collected and disposed only after combo prices are recalculated, so they stay
 * intact while the collections are being changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;
using Brarovo.Common.Caching;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Categories;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.MenuManagment;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.PriceList.Internal;
using Brarovo.CashServer.Services.EntityBuilders.CashSession;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.Data;
using IxteMex.Api.UI;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.Core.System_Wrappers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Models.Impl.Base;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ControllerInterfaces;
using IxteMex.Model.Impl;
using IxteMex.Model.Impl.Base;
using Brarovo.Framework;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Marking;
using Brarovo.CashServer.Services.ModelExtensions.Data.Orders;

namespace IxteMex.Model
{
	internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, IOrderModel
	{
        private void UpdateGuestsAndProducts(IOrderPrices orderPrices)
		{
			LogComboInconsistenciesIfAny();

			// Each "ToUpdate" set holds the builder entries whose id already has a model, so those
			// models are updated in place rather than rebuilt.
			var guestsToUpdate = Builder.Guests.Where(g => guests.ContainsId(g.Id)).ToArray();
			var combosToUpdate = Builder.Combos.Where(c => combos.ContainsId(c.Id)).ToArray();
			var productsToUpdate = Builder.Items.Where(i => products.ContainsId(i.Id)).ToDictionary(g => g.Id);
			var compoundsToUpdate = Builder.Items.OfType<ICompoundOrderItemBuilder>().Where(i => productsWithCompounds.ContainsId(i.Id)).ToDictionary(g => g.Id);

			// Builder count plus model count minus twice the matched count gives the ids found on
			// only one side; for example, 10 builder guests, 9 guest models and 8 matches give 10
			// + 9 - 16 = 3.
			var totalProductCount = Builder.Guests.Count + guests.Count - 2 * guestsToUpdate.Length;
			var totalCombosCount = Builder.Combos.Count + combos.Count - 2 * combosToUpdate.Length;
			var totalItemCount = Builder.Items.Count + products.Count - 2 * productsToUpdate.Count;
			// Unlike the other counts, this one adds every builder item, not only the compound
			// ones.
			var totalCompoundsCount = Builder.Items.Count + productsWithCompounds.Count(i => i is IOrderItemCompoundModel) - 2 * compoundsToUpdate.Count;
			// A collection is put in a transaction only when more than 8 entries are added or
			// removed; smaller changes go straight through.
			var isAnyProductToProcess = totalProductCount > 8;
			var isAnyComboToProcess = totalCombosCount > 8;
			var isAnyItemToProcess = totalItemCount > 8;
			var isAnyCompoundToProcess = totalCompoundsCount > 8;

			List<IOrderItemModel> removedProducts;
			// Disposable.Empty is a no-op, so the using block disposes nothing when no transaction
			// is opened.
			using (isAnyProductToProcess ? guests.InTransaction() : Disposable.Empty)
			using (isAnyComboToProcess ? combos.InTransaction() : Disposable.Empty)
			using (isAnyItemToProcess ? products.InTransaction() : Disposable.Empty)
			using (isAnyCompoundToProcess ? productsWithCompounds.InTransaction() : Disposable.Empty)
			using (isAnyComboToProcess || isAnyItemToProcess || isAnyCompoundToProcess ? productsWithCompoundsAndCombos.InTransaction() : Disposable.Empty)
			{
				removedProducts = FillOrder(guestsToUpdate, combosToUpdate, productsToUpdate, compoundsToUpdate, orderPrices);
			}

			RecalculateRmsComboPrices(Builder, combos, orderPrices);
            
            // Disposal comes last, after the removed models are out of every collection and combo
            // prices are recalculated.
            removedProducts.ForEach(item => item.Dispose());
		}

		private bool CalculateIsEditable()
		{
			// Closed orders and payment-system service orders are never editable, whatever their
			// prepayments are.
			if (Builder.Status == OrderStatus.CLOSED || Builder.IsPaymentSystemServiceOrder())
				return false;

			var prepayItems = Builder.GetPrepayItems();
			var isAnyPersonalizedPrepays = prepayItems.Any(i => i.GuestId.HasValue);

			if (isAnyPersonalizedPrepays)
				return false;

			if (ReserveId != Guid.Empty) // предзаказы можно редактировать вне зависимости от кол-ва частичных предоплат или типа предоплаты
				return true;

			if (Services.Config.CafeSetup.Instance.EditOrderIfFullPrepay) // разрешение менять непогашенные виды оплат в заказе
				return true;

			// Without the overrides above, the order locks only when a single prepayment covers
			// the whole total: one prepay of 500 on a 500 total gives false, but two prepays
			// adding up to 500 give true.
			return !(prepayItems.Count() == 1 && Builder.GetPrepaySum() == TotalSum);
		}

		private List<IOrderItemModel> FillOrder(IEnumerable<IBaseOrderGuest> guestsToUpdate, IEnumerable<IOrderComboBuilder> combosToUpdate, IDictionary<Guid, IRootOrderItemBuilder> productsToUpdate, IDictionary<Guid, ICompoundOrderItemBuilder> compoundsToUpdate, IOrderPrices orderPrices)
		{
			var removedProducts = new List<IOrderItemModel>();

			guestsToUpdate
				.ForEach(guest => ((OrderItemGuestModel)guests.GetById(guest.Id)).Update(guest));

			Builder.Guests
				.Where(g => !guests.ContainsId(g.Id))
				.ForEach(AddGuestFromBaseOrder);

			combosToUpdate
				.ForEach(combo => ((OrderItemComboModel)combos.GetById(combo.Id)).Update(combo));

			// A compound item that now belongs to a combo missing from the combined list has its
			// standalone model taken out of every view, so it can be re-added under that combo.
			foreach (var baseOrderItem in Builder.Items.Select(i => new { Item = i, Combo = i.TryGetCombo(Builder) }).Where(p => p.Combo != null && productsWithCompounds.ContainsId(p.Item.Id) && !productsWithCompoundsAndCombos.ContainsId(p.Combo.Id)))
			{
				var compoundModel = productsWithCompounds.GetById(baseOrderItem.Item.Id);
				if (products.ContainsId(compoundModel.Id))
					products.Remove((IOrderItemWithChildrenModelBase)compoundModel);
				productsWithCompounds.Remove(compoundModel);
				productsWithCompoundsAndCombos.Remove(compoundModel);
				productsForCourseView.Remove(compoundModel);
				removedProducts.Add(compoundModel);
			}

			foreach (var item in Builder.Items
				.Where(i => products.ContainsId(i.Id))
				.ToArray())
			{
				var newProductBuilder = item as IProductOrderItemBuilder;
				if (newProductBuilder != null)
				{
					var productModel = ((OrderItemProductModel)products.GetById(item.Id));
					// A course change may point to a course that does not exist yet, so the course
					// is added before the product moves into it.
					if (productModel.Course != newProductBuilder.Course)
						AddCourseIfNeed(newProductBuilder.Course, true);
					productModel.Update(newProductBuilder, Builder.Status, orderPrices);
				}
				else
				{
					((OrderItemTimePayServiceModel)products.GetById(item.Id)).Update((ITimePayServiceOrderItemBuilder)item, Builder.Status, null);
				}
			}

			foreach (var item in Builder.Items
				.OfType<ICompoundOrderItemBuilder>()
				.Where(i => productsWithCompounds.ContainsId(i.Id))
				.ToArray())
			{
				var compoundModel = (OrderItemCompoundModel)productsWithCompounds.GetById(item.Id);
				if (compoundModel.Course != item.Course)
					AddCourseIfNeed(item.Course, true);
				compoundModel.Update(item, Builder.Status, orderPrices);
			}

			// Stale products can exist only when the model holds more products than the builder
			// matched.
			if (products.Count > productsToUpdate.Count)
			{
				foreach (var p in products.Where(pi => !productsToUpdate.ContainsKey(pi.Id)).ToArray())
				{
				    Log.DebugFormat("FillOrder: removing product '{0}' (id={1}) from order {2} — not found in builder",
				        p.Name, p.Id, Id);
					RemoveProduct(p, false);
					removedProducts.Add(p);
				}
			}

			// The compounds are copied to a list first, so removing them does not change the
			// sequence being enumerated.
			var compounds = productsWithCompounds.OfType<IOrderItemCompoundModel>().ToList();
			if (compounds.Count > compoundsToUpdate.Count)
			{
				foreach (var p in compounds.Where(pi => !compoundsToUpdate.ContainsKey(pi.Id)).ToArray())
				{
					RemoveCompound(p, false);
					removedProducts.Add(p);
				}
			}

			// This runs after all the product removals, so courses left empty by them can be
			// dropped.
			courses.ToList()
				.ForEach(course => RemoveCourseIfNeed(course.CourseNumber));
            
			// A combo or guest is kept only while its builder object is still in Builder; the
			// ToArray snapshot lets RemoveCombo and RemoveGuest change the collection during the
			// pass.
			combos
				.ToArray()
				.Where(comboModel => !Builder.Combos.Contains(comboModel.BaseOrderCombo))
				.Do(i => RemoveCombo(i, false))
				.ForEach(removedProducts.Add);

			guests
				.ToArray()
				.Where(guestModel => !Builder.Guests.Contains(guestModel.BaseOrderGuest))
				.Do(i => RemoveGuest(i, false))
				.ForEach(removedProducts.Add);

				// Ranking runs after all additions and removals, so it sees the final set of
				// items.
				AddItemsToOrderByRank(orderPrices);

			return removedProducts;
		}
	}
}
