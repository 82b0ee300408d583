/*
 * Holds one component of a compound kitchen order item: its id, primary flag, product, amount and
 * modifier models. Update receives fresh component data and sets Amount. It then looks up the
 * product again from the shared product list. When the parent is the concrete compound model, it
 * also reconciles modifiers in two passes: regular modifiers keyed by base order item id, and
 * zero-amount modifiers keyed by product id. Amount and СookingWasStartedByWaiter are read-only
 * dependency properties that only this class can set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;

namespace IxteMex.Model.Kitchen
{
    internal sealed class KitchenOrderItemCompoundComponentModel : DisposableModelBase<KitchenOrderItemCompoundComponentModel>,
        IKitchenOrderItemCompoundComponentModel
    {
        /// <summary>
        /// The key stays private, so only this class can write the value, while outside code reads
        /// it through AmountProperty.
        /// </summary>
        static readonly DependencyPropertyKey AmountPropertyKey = DependencyPropertyHelper<KitchenOrderItemCompoundComponentModel>
            .RegisterReadOnly(o => o.Amount);
        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey СookingWasStartedByWaiterPropertyKey = DependencyPropertyHelper<KitchenOrderItemCompoundComponentModel>
            .RegisterReadOnly(o => o.СookingWasStartedByWaiter);
        public static readonly DependencyProperty СookingWasStartedByWaiterProperty = СookingWasStartedByWaiterPropertyKey.DependencyProperty;

        readonly Guid id;
        readonly ObservableCollection<IKitchenOrderItemModifierModel> modifiers = new ObservableCollection<IKitchenOrderItemModifierModel>();
        readonly bool isPrimary;
        IProductModel product;

        public KitchenOrderItemCompoundComponentModel(Guid id, bool isPrimary)
        {
            this.id = id;
            this.isPrimary = isPrimary;

            AddCollectionWithDisposableItems(modifiers);
        }

        public Guid Id
        {
            get
            {
                return id;
            }
        }

        public bool IsPrimary
        {
            get
            {
                return isPrimary;
            }
        }

        public IProductModel Product
        {
            get
            {
                return product;
            }
        }

        public IEnumerable<IKitchenOrderItemModifierModel> Modifiers
        {
            get
            {
                return modifiers;
            }
        }

        /// <summary>
        /// component, parentItem and changesCollector must be non-null. Amount and product are
        /// always refreshed, but modifiers change only for the concrete
        /// KitchenOrderItemCompoundModel parent.
        /// </summary>
        internal void Update(IKitchenCompoundItemComponent component, decimal newAmount, IKitchenOrderItemCompoundModel parentItem,
            IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            if (parentItem == null)
            {
                throw new ArgumentNullException("parentItem");
            }
            if (changesCollector == null)
            {
                throw new ArgumentNullException("changesCollector");
            }

            Amount = newAmount;

            // The product is looked up by the component's dish id on every call and replaces any
            // earlier value.
            this.product = ModelFactoryBase.Instance.AllProducts.GetProduct(component.Dish.Id);

            var parentComponent = parentItem as KitchenOrderItemCompoundModel;
            if (parentComponent != null)
            {
                UpdateModifiers(component, parentComponent, changesCollector, now);
                UpdateZeroAmountModifiers(component, parentComponent);
            }
        }

        void UpdateModifiers(IKitchenCompoundItemComponent item, KitchenOrderItemCompoundModel parentItem,
            IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now)
        {
            // The set starts with the ids of every existing regular modifier. Each visible
            // incoming modifier removes its id from the set, and whatever ids remain are removed
            // afterwards. For example, existing {A, B} with incoming {B, C, hidden A} updates B,
            // adds C and removes A.
            var modifierIdsToRemove = new HashSet<Guid>(modifiers.OfType<KitchenOrderItemModifierModel>().Select(m => m.Id));
            foreach (var modifier in item.Modifiers.Where(m => !m.IsHidden))
            {
                if (modifierIdsToRemove.Remove(modifier.BaseOrderItemId))
                {
                    // Single throws unless exactly one existing regular modifier has this id. The
                    // matched model receives the component's Amount.
                    modifiers.OfType<KitchenOrderItemModifierModel>().Single(m => m.Id == modifier.BaseOrderItemId).
                        Update(modifier, changesCollector, now, item.Amount);
                }
                else
                {
                    var modifierModel = new KitchenOrderItemModifierModel(modifier, parentItem, this);
                    // The new model is filled in with the ignoring collector, so its first update
                    // is not reported. Only its addition is registered, after it is populated.
                    modifierModel.Update(modifier, KitchenOrderItemChangeInfo.GetIgnoringCollector(), now, item.Amount);
                    modifiers.Add(modifierModel);
                    changesCollector.RegisterAdd(modifierModel);
                }
            }

            // ToList takes a snapshot so the collection can be changed inside the loop. The
            // removal is reported before the model is removed and disposed.
            foreach (var modifierModel in modifiers.Where(m => modifierIdsToRemove.Contains(m.Id)).ToList())
            {
                changesCollector.RegisterRemove(modifierModel);
                modifiers.Remove(modifierModel);
                modifierModel.Dispose();
            }
        }

        /// <summary>
        /// These are matched by product id in a list that keeps duplicates. Each incoming entry
        /// consumes one matching id, and an unmatched entry creates a new model. No changes
        /// collector is involved in adding or removing them.
        /// </summary>
        void UpdateZeroAmountModifiers(IKitchenCompoundItemComponent item, KitchenOrderItemCompoundModel parentItem)
        {
            var modifierIdsToRemove = new List<Guid>(modifiers.OfType<KitchenOrderItemModifierWithZeroAmountModel>().Select(m => m.Product.Id));
            foreach (var modifier in item.ZeroAmountModifiersData)
            {
                if (!modifierIdsToRemove.Remove(modifier.Product.Id))
                {
                    modifiers.Add(new KitchenOrderItemModifierWithZeroAmountModel(parentItem, this, modifier));
                }
            }

            // Walking in reverse removes the later duplicates first. For example, existing [P1,
            // P2, Q] with incoming [P, R] leaves ids [P, Q] and adds R; the reverse pass then
            // removes Q and P2 and keeps P1 and R.
            foreach (var modifierModel in modifiers.OfType<KitchenOrderItemModifierWithZeroAmountModel>().Reverse().ToList())
            {
                if (modifierIdsToRemove.Remove(modifierModel.Product.Id))
                {
                    modifiers.Remove(modifierModel);
                }
            }
        }

        public decimal Amount
        {
            get
            {
                return (decimal)GetValue(AmountProperty);
            }
            private set
            {
                SetValue(AmountPropertyKey, value);
            }
        }

        public bool СookingWasStartedByWaiter
        {
            get
            {
                return (bool)GetValue(СookingWasStartedByWaiterProperty);
            }
            private set
            {
                SetValue(СookingWasStartedByWaiterPropertyKey, value);
            }
        }
    }
}
