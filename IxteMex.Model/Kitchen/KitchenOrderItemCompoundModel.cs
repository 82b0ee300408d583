/*
 * Keeps a kitchen-side model of a compound order item in step with the service's order data. The
 * item has a primary component, an optional secondary one, and modifiers common to both. The
 * constructor builds the component models and runs Update once with a collector that ignores
 * changes. It then reports itself and every modifier as added to the caller's collector in a
 * single pass. Later Update calls diff the incoming item against the held models, report adds,
 * updates and removals, and split the amount between the components.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.Framework.Src;

namespace IxteMex.Model.Kitchen {
  internal sealed class KitchenOrderItemCompoundModel : KitchenOrderItemCookingModel, IKitchenOrderItemCompoundModel {
    private readonly KitchenOrderItemCompoundComponentModel primaryComponent;
    private readonly KitchenOrderItemCompoundComponentModel secondaryComponent;
    private string modifierSchemaName;
    private readonly ObservableCollection<IKitchenOrderItemModifierModel> commonModifiers = new ObservableCollection<IKitchenOrderItemModifierModel>();

    public KitchenOrderItemCompoundModel(IKitchenOrderCompoundItem orderItem, decimal amount, ProductProcessingStatus processingStatus, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now, KitchenOrderModel order)
      : base(orderItem, order) {
      if (orderItem == null) throw new ArgumentNullException("orderItem");

      AddCollectionWithDisposableItems(commonModifiers);

      primaryComponent = new KitchenOrderItemCompoundComponentModel(orderItem.PrimaryComponent.Id, isPrimary: true);
      if (orderItem.SecondaryComponent != null) {
        secondaryComponent = new KitchenOrderItemCompoundComponentModel(orderItem.SecondaryComponent.Id, isPrimary: false);
      }

      // The first update goes to an ignoring collector so nothing is reported piecemeal; the chain
      // below then registers this item first, followed by the common, primary and secondary
      // modifiers.
      Update(orderItem, amount, processingStatus, KitchenOrderItemChangeInfo.GetIgnoringCollector(), now);

      CommonModifiers.Cast<IKitchenOrderItemModel>()
                     .Concat(PrimaryComponent.Modifiers)
                     .Concat(SecondaryComponent?.Modifiers ?? Enumerable.Empty<IKitchenOrderItemModel>())
                     .StartWith(this)
                     .ForEach(changesCollector.RegisterAdd);
    }

    public IEnumerable<IKitchenOrderItemModifierModel> CommonModifiers => commonModifiers;

    public IKitchenOrderItemCompoundComponentModel PrimaryComponent => primaryComponent;

    public IKitchenOrderItemCompoundComponentModel SecondaryComponent => secondaryComponent;

    public string ModifierSchemaName => modifierSchemaName;

    /// <summary>
    /// Yields the common modifiers first, then the primary component's, then the secondary's when
    /// one exists.
    /// </summary>
    public override IEnumerable<IKitchenOrderItemModifierModel> Modifiers {
      get {
        var modifiers = commonModifiers.Concat(PrimaryComponent.Modifiers);
        if (SecondaryComponent == null)
        {
          return modifiers;
        }
        return modifiers.Concat(SecondaryComponent.Modifiers);
      }
    }

    internal void Update(IKitchenOrderCompoundItem item, decimal amount, ProductProcessingStatus processingStatus, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now) {
      if (item == null) throw new ArgumentNullException("item");
      if (changesCollector == null) throw new ArgumentNullException("changesCollector");
      // The secondary component field is readonly, so an item that gains or loses its secondary
      // half cannot be applied and is rejected instead.
      if ((item.SecondaryComponent == null) != (secondaryComponent == null)) throw new ArgumentException("Secondary component has been recreated", "item");

      Update(item, processingStatus, changesCollector, now);
      modifierSchemaName = item.ModifierSchema.Name;

      UpdateRealCommonModifiers(item, changesCollector, now);
      // Zero-amount modifiers are added and removed without reporting anything to the collector.
      UpdateZeroAmountModifiers(item);

      if (item.SecondaryComponent == null) {
        UpdatePrimaryCompoundItemComponent(item.PrimaryComponent, amount, this, changesCollector, now);
        return;
      }

      // With two components each gets half, e.g. an amount of 3 gives 1.5 to each, since decimal
      // division keeps the fraction.
      UpdatePrimaryCompoundItemComponent(item.PrimaryComponent, amount / 2, this, changesCollector, now);
      UpdateSecondaryCompoundItemComponent(item.SecondaryComponent, amount / 2, this, changesCollector, now);
    }

    private void UpdateRealCommonModifiers(IKitchenOrderCompoundItem item, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now) {
      // Starts with every current common modifier id; ids matched by incoming modifiers are
      // removed from it, so whatever is left at the end is stale. Zero-amount entries also land
      // here, but the removal loop below only touches real modifier models.
      HashSet<Guid> modifierIdsToRemove = new HashSet<Guid>(commonModifiers.Select(m => m.Id));
      decimal amount = item.GetAmount();

      // Hidden modifiers are skipped, so a modifier that becomes hidden ends up removed like one
      // that disappeared.
      foreach (var modifier in item.CommonModifiers.Where(m => !m.IsHidden)) {
        if (modifierIdsToRemove.Remove(modifier.BaseOrderItemId)) {
          // Existing models are updated in place with the item's total amount and report their own
          // changes.
          commonModifiers.OfType<KitchenOrderItemModifierModel>().Single(m => m.Id == modifier.BaseOrderItemId).Update(modifier, changesCollector, now, amount);
        } else {
          var newModifierModel = new KitchenOrderItemModifierModel(modifier, owner: this, ownerComponent: null);
          // The new model is filled through an ignoring collector so it is reported once, as an
          // add, not also as an update.
          newModifierModel.Update(modifier, KitchenOrderItemChangeInfo.GetIgnoringCollector(), now, amount);
          commonModifiers.Add(newModifierModel);
          changesCollector.RegisterAdd(newModifierModel);
        }
      }

      // ToList snapshots the matches so the collection can change inside the loop; the removal is
      // reported before the model is disposed.
      foreach (var modifierModelToDelete in commonModifiers.OfType<KitchenOrderItemModifierModel>().Where(m => modifierIdsToRemove.Contains(m.Id)).ToList()) {
        changesCollector.RegisterRemove(modifierModelToDelete);
        commonModifiers.Remove(modifierModelToDelete);
        modifierModelToDelete.Dispose();
      }
    }

    private void UpdatePrimaryCompoundItemComponent(IKitchenCompoundItemComponent component, decimal amount, IKitchenOrderItemCompoundModel parentItem,
                                                    IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now) {
      primaryComponent.Update(component, amount, parentItem, changesCollector, now);
    }

    private void UpdateSecondaryCompoundItemComponent(IKitchenCompoundItemComponent component, decimal amount, IKitchenOrderItemCompoundModel parentItem,
                                                      IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now) {
      secondaryComponent.Update(component, amount, parentItem, changesCollector, now);
    }

    private void UpdateZeroAmountModifiers(IKitchenOrderCompoundItem item) {
      // A list rather than a set, so duplicate product ids are counted: two existing placeholders
      // for one product need two incoming entries to both survive.
      var allZeroAmountModifiersIdsToDelete = new List<Guid>(commonModifiers.OfType<KitchenOrderItemModifierWithZeroAmountModel>().Select(m => m.Product.Id));

      foreach (var zeroAmountModifier in item.ZeroAmountModifiersData) {
        // An incoming product with no unmatched placeholder left gets a new one.
        if (!allZeroAmountModifiersIdsToDelete.Remove(zeroAmountModifier.Product.Id)) {
          commonModifiers.Add(new KitchenOrderItemModifierWithZeroAmountModel(owner: this, ownerComponent: null, zeroAmountModifierData: zeroAmountModifier));
        }
      }

      // Scans placeholders from the end, so with duplicates the later ones go first; each leftover
      // id removes exactly one model.
      foreach (var modifierToDelete in commonModifiers.OfType<KitchenOrderItemModifierWithZeroAmountModel>().Reverse().ToList()) {
        if (allZeroAmountModifiersIdsToDelete.Remove(modifierToDelete.Product.Id)) {
          commonModifiers.Remove(modifierToDelete);
        }
      }
    }
  }
}
