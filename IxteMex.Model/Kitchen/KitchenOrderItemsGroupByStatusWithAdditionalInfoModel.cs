/*
 * Merges kitchen order items that share a group key into one display row, and keeps the row's
 * total amount equal to the sum of its member items. The constructor copies names, size, status,
 * colour and text runs from the first item, and these stay fixed afterwards. Update and
 * RemoveKitchenOrderItemModel change which items belong to the group, and each change of
 * membership recomputes Amount. The group key and sort text also come from the first item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen {
	internal sealed class KitchenOrderItemsGroupByStatusWithAdditionalInfoModel : DisposableModelBase<KitchenOrderItemsGroupByStatusWithAdditionalInfoModel>, IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel {
		/// <summary>
		/// Member items, compared by reference. The constructor seeds it with the first item.
		/// </summary>
		private readonly List<IKitchenOrderItemModel> kitchenOrderItemModels;


		#region DependencyProperties

		/// <summary>
		/// Text, selection, amount and waiter flag are read-only dependency properties, so bindings
		/// are notified, while the other properties are plain values set once.
		/// </summary>
		private static readonly DependencyPropertyKey AdditionalInfoPropertyKey = DependencyPropertyHelper<KitchenOrderItemsGroupByStatusWithAdditionalInfoModel>.RegisterReadOnly(o => o.AdditionalInfo);
		public static readonly DependencyProperty AdditionalInfoProperty = AdditionalInfoPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsSelectedPropertyKey = DependencyPropertyHelper<KitchenOrderItemsGroupByStatusWithAdditionalInfoModel>.RegisterReadOnly(o => o.IsSelected);
		public static readonly DependencyProperty IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey AmountPropertyKey = DependencyPropertyHelper<KitchenOrderItemsGroupByStatusWithAdditionalInfoModel>.RegisterReadOnly(o => o.Amount);
		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey СookingWasStartedByWaiterPropertyKey = DependencyPropertyHelper<KitchenOrderItemsGroupByStatusWithAdditionalInfoModel>.RegisterReadOnly(o => o.СookingWasStartedByWaiter);
		public static readonly DependencyProperty СookingWasStartedByWaiterProperty = СookingWasStartedByWaiterPropertyKey.DependencyProperty;

		#endregion

		public KitchenOrderItemsGroupByStatusWithAdditionalInfoModel(IKitchenOrderItemModel item) {
			if (item == null) {
				throw new ArgumentNullException("item");
			}

			// Only product and modifier items have a kitchen name here. For a compound item both
			// casts fail and the name stays null, and the compound fields below are used instead.
			ProductKitchenName = (item as IKitchenOrderItemProductModel)?.Product.KitchenName ?? (item as IKitchenOrderItemModifierModel)?.Product.KitchenName;
			ProductSize = item.ProductSize;
			Status = item.Status;

			var compoundItem = item as IKitchenOrderItemCompoundModel;
			if (compoundItem != null) {
				IsCompound = true;
				// WithSecondaryComponent mirrors whether a secondary component exists, so the view
				// can pick one or two component layouts.
				WithSecondaryComponent = compoundItem.SecondaryComponent != null;
				PrimaryComponentProductKitchenName = compoundItem.PrimaryComponent.Product.KitchenName;
				SecondaryComponentProductKitchenName = compoundItem.SecondaryComponent?.Product.KitchenName;
				ModifierSchemaName = compoundItem.ModifierSchemaName;
			}
			KitchenColor = item.Kitchen.KitchenColor;

			CreateAdditionalInfo(item);

			GroupKey = item.GetGroupKey();
			kitchenOrderItemModels = new List<IKitchenOrderItemModel> { item };
			SortBy = item.Order.Number.ToString();
			UpdateAmount();
		}
	
		/// <summary>
		/// Builds the text runs in three cases: a product lists its modifiers, a modifier shows its
		/// owner's text in the owner's status, and anything else is cast to a compound item. A type
		/// outside these three makes the cast throw InvalidCastException.
		/// </summary>
		private void CreateAdditionalInfo(IKitchenOrderItemModel item) {
			var product = item as IKitchenOrderItemProductModel;
			if (product != null) {
				AdditionalInfo = KitchenOrderItemModelExtensions.CalculateModifiersItems(product);
				return;
			}

			var modifier = item as IKitchenOrderItemModifierModel;
			if (modifier != null) {
				var compoundItem = modifier.Owner;
				var textRun = KitchenOrderItemModelExtensions.CalculateItemText(compoundItem).CreateRunWithStatus(compoundItem.Status);
				AdditionalInfo = new Run[] { textRun };
				return;
			}
			var compoundOrderItem = (IKitchenOrderItemCompoundModel) item;
			// A single-component compound shows all modifiers in one block. With two components,
			// the shared modifiers go to AdditionalInfo and each component's own modifiers go to
			// its separate collection, styled with the compound item's status.
			if (compoundOrderItem.SecondaryComponent == null) {
				AdditionalInfo = compoundOrderItem.CalculateCompoundItemAllModifiersText();
			} else {
				AdditionalInfo = compoundOrderItem.CalculateCompoundItemCommonModifiersText();
				AdditionalInfoForPrimary = compoundOrderItem.PrimaryComponent.CalculateCompoundComponentModifiersText(compoundOrderItem.Status);
				if (compoundOrderItem.SecondaryComponent != null) {
					AdditionalInfoForSecondary = compoundOrderItem.SecondaryComponent.CalculateCompoundComponentModifiersText(compoundOrderItem.Status);
				}
			}
		}

		private void UpdateAmount() {
			// Sums the amounts of all member items, so an empty group gives zero.
			decimal amount = default(decimal);
			foreach (IKitchenOrderItemModel orderItemModel in kitchenOrderItemModels) {
				amount += orderItemModel.GetAmount();
			}
			// A whole-number total is truncated so it carries no fractional digits. For example,
			// 1.5 + 1.5 gives 3.0, which is stored as 3 for display.
			if (amount % Decimal.One == Decimal.Zero) {
				amount = Math.Truncate(amount);
			}
			Amount = amount;
		}

		public void Update(IKitchenOrderItemModel item) {
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			// Decides membership from the item's current key. An item already in the group whose
			// key has changed is removed, an outside item whose key now matches is added, and in
			// the other cases the group is left as it is.
			IKitchenOrderItemModel existingItem = kitchenOrderItemModels.FirstOrDefault(t => t == item);
			string currentGroupKey = item.GetGroupKey();
			if (existingItem != null) {
				// Amount is recomputed only when membership changes, so an update that keeps the
				// item in the group with the same key leaves Amount as it was.
				if (currentGroupKey != GroupKey) {
					kitchenOrderItemModels.Remove(existingItem);
					UpdateAmount();
				}
			} else if (currentGroupKey == GroupKey) {
				kitchenOrderItemModels.Add(item);
				UpdateAmount();
			}
		}

		public bool RemoveKitchenOrderItemModel(IKitchenOrderItemModel item) {
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			// Returns false, and leaves Amount untouched, when the item was not a member. Removing
			// the last item leaves an empty group with Amount zero.
			bool result = kitchenOrderItemModels.Remove(item);
			if (result) {
				UpdateAmount();
			}
			return result;
		}

		public IEnumerable<IKitchenOrderItemModel> KitchenOrderItemModels {
			get { return kitchenOrderItemModels; }
		}

		/// <summary>
		/// Fixed at construction from the first item, and Update compares against it.
		/// </summary>
		public string GroupKey { get; }

		/// <summary>
		/// Starts as the order number text from the constructor and can be changed later by outside
		/// code.
		/// </summary>
		public string SortBy { get; set; }

		public string ProductKitchenName { get; }

		public IProductSize ProductSize { get; }

		public KitchenProductStatus Status { get; }

		public bool IsCompound { get; }

		public bool WithSecondaryComponent { get; }

		public string PrimaryComponentProductKitchenName { get; }

		public string SecondaryComponentProductKitchenName { get; }

		public string ModifierSchemaName { get; }

		public IReadOnlyCollection<Run> AdditionalInfoForPrimary { get; private set; }

		public IReadOnlyCollection<Run> AdditionalInfoForSecondary { get; private set; }

		public RgbColor? KitchenColor { get; }

		public IReadOnlyCollection<Run> AdditionalInfo {
			get { return (IReadOnlyCollection<Run>) GetValue(AdditionalInfoProperty); }
			private set { SetValue(AdditionalInfoPropertyKey, value); }
		}

		public bool IsSelected {
			get { return (bool) GetValue(IsSelectedProperty); }
			// Selection is set only from inside the assembly and is not affected by membership
			// changes.
			internal set { SetValue(IsSelectedPropertyKey, value); }
		}

		public decimal Amount {
			get { return (decimal) GetValue(AmountProperty); }
			private set { SetValue(AmountPropertyKey, value); }
		}

		public bool СookingWasStartedByWaiter {
			get { return (bool) GetValue(СookingWasStartedByWaiterProperty); }
			private set { SetValue(СookingWasStartedByWaiterPropertyKey, value); }
		}
	}
}
