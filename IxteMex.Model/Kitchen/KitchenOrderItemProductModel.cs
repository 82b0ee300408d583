/*
 * Keeps a kitchen-screen model of one ordered product in sync with its server item and reports
 * every added or removed product or modifier model to a changes collector. The constructor and the
 * internal Update share one path: Update stores the amount, runs the base status update, then
 * reconciles the real modifiers and the zero-amount modifiers against the incoming item. Real
 * modifiers are matched by base order item id and zero-amount modifiers by product id. The two
 * preview methods change amounts locally for display without a new server item.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using JetBrains.Annotations;

namespace IxteMex.Model.Kitchen {
	internal sealed class KitchenOrderItemProductModel : KitchenOrderItemCookingModel, IKitchenOrderItemProductModel {
		/// <summary>
		/// Holds both real and zero-amount modifier models. It is registered in the constructor as
		/// a collection with disposable items.
		/// </summary>
		private readonly ObservableCollection<IKitchenOrderItemModifierModel> modifiers = new ObservableCollection<IKitchenOrderItemModifierModel>();
		private readonly IProductModel product;


		#region DependencyProperties

		/// <summary>
		/// The amount is exposed as a read-only dependency property so bindings see changes, while
		/// only this class can write it through the key.
		/// </summary>
		private static readonly DependencyPropertyKey AmountPropertyKey = DependencyPropertyHelper<KitchenOrderItemProductModel>.RegisterReadOnly(o => o.Amount);
		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey СookingWasStartedByWaiterPropertyKey = DependencyPropertyHelper<KitchenOrderItemProductModel>.RegisterReadOnly(o => o.СookingWasStartedByWaiter);
		public static readonly DependencyProperty СookingWasStartedByWaiterProperty = СookingWasStartedByWaiterPropertyKey.DependencyProperty;

		#endregion

		internal KitchenOrderItemProductModel([NotNull] IKitchenOrderProductItem item, decimal amount, ProductProcessingStatus processingStatus, [NotNull] IKitchenOrderItemsChangesCollector changesCollector,
			TimeStamp now, [NotNull] KitchenOrderModel order) : base(item, order) {
			// The product model is resolved once from the dish id and kept for the life of this
			// model.
			product = ModelFactory.AllProducts.GetProduct(item.Dish.Id);
			AddCollectionWithDisposableItems(modifiers);
			// The first fill goes through the ignoring collector so nothing is reported twice. The
			// next line registers the product and its modifiers in one pass.
			Update(item, amount, processingStatus, KitchenOrderItemChangeInfo.GetIgnoringCollector(), now);
			// StartWith puts this product ahead of its modifiers, so the collector receives the
			// parent before its children.
			Modifiers.Cast<IKitchenOrderItemModel>().StartWith(this).ForEach(changesCollector.RegisterAdd);
		}

		public override IEnumerable<IKitchenOrderItemModifierModel> Modifiers {
			get { return modifiers; }
		}

		public IProductModel Product {
			get { return product; }
		}

		internal void Update([NotNull] IKitchenOrderProductItem item, decimal amount, ProductProcessingStatus processingStatus, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now) {
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			if (changesCollector == null) {
				throw new ArgumentNullException("changesCollector");
			}

			// Amount is set before the modifiers are reconciled, and each real modifier update
			// receives the incoming item's amount.
			Amount = amount;
			Update(item, processingStatus, changesCollector, now);
			UpdateRealModifiers(item, changesCollector, now);
			UpdateZeroAmountModifiers(item);
		}

		private void UpdateRealModifiers(IKitchenOrderProductItem item, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now) {
			// Starts with the ids of all current real modifiers. Each id matched by an incoming
			// modifier is taken out, so whatever is left afterwards has disappeared from the item.
			var modifierIdsToRemove = new HashSet<Guid>(modifiers.OfType<KitchenOrderItemModifierModel>().Select(m => m.Id));

			// Hidden modifiers are skipped, so a modifier that becomes hidden ends up removed.
			foreach (var modifier in item.Modifiers.Where(m => !m.IsHidden)) {
				// If an id repeats in the incoming list, its second occurrence is no longer in the
				// set and is handled as a new modifier.
				if (modifierIdsToRemove.Remove(modifier.BaseOrderItemId)) {
					modifiers.OfType<KitchenOrderItemModifierModel>().Single(m => m.Id == modifier.BaseOrderItemId).Update(modifier, changesCollector, now, item.Amount);
				} else {
					var newModifier = new KitchenOrderItemModifierModel(modifier, this, null);
					// A new modifier is initialized without reporting, and it is then reported
					// once as an add.
					newModifier.Update(modifier, KitchenOrderItemChangeInfo.GetIgnoringCollector(), now, item.Amount);
					modifiers.Add(newModifier);
					changesCollector.RegisterAdd(newModifier);
				}
			}

			// ToList takes a snapshot because the loop removes from the same collection. Each
			// removal is reported before the model is disposed.
			foreach (var modifier in modifiers.OfType<KitchenOrderItemModifierModel>().Where(m => modifierIdsToRemove.Contains(m.Id)).ToList()) {
				changesCollector.RegisterRemove(modifier);
				modifiers.Remove(modifier);
				modifier.Dispose();
			}
		}

		private void UpdateZeroAmountModifiers([NotNull] IKitchenOrderProductItem item) {
			// A list rather than a set, so duplicates are matched by count. For example, with
			// existing [A, A] and incoming [A], one A is consumed and one A is left over for
			// removal.
			var productsIdsInModifiers = new List<Guid>(modifiers.OfType<KitchenOrderItemModifierWithZeroAmountModel>().Select(m => m.Product.Id));
			foreach (var modifierData in item.ZeroAmountModifiersData) {
				if (productsIdsInModifiers.Remove(modifierData.Product.Id)) {
					continue;
				}
				modifiers.Add(new KitchenOrderItemModifierWithZeroAmountModel(this, null, modifierData));
			}

			// Matches are removed starting from the end. In the [A, A] example this drops the last
			// A model. These models are neither reported to the collector nor disposed here.
			foreach (var modifier in modifiers.OfType<KitchenOrderItemModifierWithZeroAmountModel>().Reverse().ToList()) {
				if (!productsIdsInModifiers.Remove(modifier.Product.Id)) {
					continue;
				}
				modifiers.Remove(modifier);
			}
		}

		public decimal Amount {
			get { return (decimal) GetValue(AmountProperty); }
			private set { SetValue(AmountPropertyKey, value); }
		}

		/// <summary>
		/// Only a local preview: it sets the amount and the revision, and the modifiers are left as
		/// they are.
		/// </summary>
		public void UpdateAmountPreview(decimal newAmount, int newRevision) {
			Amount = newAmount;
			Revision = newRevision;
		}

		public void UpdateItemAmountPreview(decimal newAmount) {
			// Only modifiers whose amount follows the parent are recalculated. The old parent
			// amount is read before Amount is replaced on the last line, so that line must stay
			// last.
			Modifiers.Where(m => !((IKitchenOrderModifierItem) m.KitchenOrderItem).AmountIndependentOfParentAmount).ForEach(m =>
					m.UpdateModifierAmountPreview(
						Services.Orders.GetModifierAmount(m.Amount, this.GetAmount(), newAmount, ((IKitchenOrderModifierItem) m.KitchenOrderItem).AmountIndependentOfParentAmount)));
			Amount = newAmount;
		}

		public bool СookingWasStartedByWaiter {
			get { return (bool) GetValue(СookingWasStartedByWaiterProperty); }
			private set { SetValue(СookingWasStartedByWaiterPropertyKey, value); }
		}
	}
}
