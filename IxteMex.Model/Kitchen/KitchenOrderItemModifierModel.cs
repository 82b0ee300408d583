/*
 * Represents one modifier of a kitchen order item. It reuses the shared kitchen item behaviour of
 * its base class and reads timing, serve group, print and size data from the owning cooking item.
 * The constructor binds the modifier to its owner and looks up the product by the dish id. Update
 * is the normal refresh path: it replaces the wrapped modifier data, recomputes the per-unit
 * amount and its display text, then hands status and course to the base update. The preview
 * methods change only Amount (and Revision) and leave the display text alone.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;
using Brarovo.Framework.Utilities;

namespace IxteMex.Model.Kitchen {
    internal sealed class KitchenOrderItemModifierModel : KitchenOrderItemModel, IKitchenOrderItemModifierModel {
        /// <summary>
        /// Read-only registration means only this class's private setter can write AmountString,
        /// while bindings and GetValue read the public AmountStringProperty below. It stays an
        /// empty string until Update runs.
        /// </summary>
        private static readonly DependencyPropertyKey AmountStringPropertyKey =
            DependencyPropertyHelper<KitchenOrderItemModifierModel>.RegisterReadOnly<string>(o => o.AmountString, string.Empty);

        public static readonly DependencyProperty AmountStringProperty = AmountStringPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey AmountPropertyKey =
            DependencyPropertyHelper<KitchenOrderItemModifierModel>.RegisterReadOnly(o => o.Amount);

        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey СookingWasStartedByWaiterPropertyKey =
            DependencyPropertyHelper<KitchenOrderItemModifierModel>.RegisterReadOnly(o => o.СookingWasStartedByWaiter);

        public static readonly DependencyProperty СookingWasStartedByWaiterProperty = СookingWasStartedByWaiterPropertyKey.DependencyProperty;

        private readonly KitchenOrderItemCookingModel owner;
        private readonly KitchenOrderItemCompoundComponentModel ownerComponent;
        /// <summary>
        /// Taken from the modifier once, at construction. Update replaces baseModifier but does not
        /// refresh this flag, so IsSeparate and GetCookingTime keep the first value.
        /// </summary>
        private readonly bool isSeparate;

        /// <summary>
        /// Not readonly because Update swaps in the latest modifier data. OrderRank and separate
        /// cooking times read whichever instance was stored last.
        /// </summary>
        private IKitchenOrderModifierItem baseModifier;

        private readonly IProductModel product;

        internal KitchenOrderItemModifierModel(
            IKitchenOrderModifierItem baseModifier,
            KitchenOrderItemCookingModel owner,
            KitchenOrderItemCompoundComponentModel ownerComponent = null)
            : base(baseModifier, GetOrder(owner)) {
            this.owner = owner;
            this.ownerComponent = ownerComponent;
            product = ModelFactory.AllProducts.GetProduct(baseModifier.Dish.Id);
            this.baseModifier = baseModifier;
            // Course and ComboInfo are copied from the owner here. Update hands owner.Course to
            // the base update again on every refresh.
            this.Course = owner.Course;
            this.isSeparate = baseModifier.IsSeparate;
            ComboInfo = owner.ComboInfo;
        }

        private static IKitchenOrderModel GetOrder(KitchenOrderItemCookingModel owner) {
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }

            return owner.Order;
        }

        public IKitchenOrderItemCookingModel Owner {
            get {
                return owner;
            }
        }

        public IKitchenOrderItemCompoundComponentModel OwnerComponent {
            get {
                return ownerComponent;
            }
        }

        public string AmountString {
            get {
                return (string) GetValue(AmountStringProperty);
            }
            private set {
                SetValue(AmountStringPropertyKey, value);
            }
        }

        public decimal Amount {
            get {
                return (decimal) GetValue(AmountProperty);
            }
            private set {
                SetValue(AmountPropertyKey, value);
            }
        }

        public bool СookingWasStartedByWaiter {
            get {
                return (bool) GetValue(СookingWasStartedByWaiterProperty);
            }
            private set {
                SetValue(СookingWasStartedByWaiterPropertyKey, value);
            }
        }

        public IProductModel Product {
            get {
                return product;
            }
        }

        public override DateTime PrintTime {
            get {
                return owner.PrintTime;
            }
        }

        public override bool IsSeparate {
            get {
                return isSeparate;
            }
        }

        public override int ServeGroupNumber {
            get {
                return owner.ServeGroupNumber;
            }
        }

        public override bool PrintedOnly {
            get {
                return owner.PrintedOnly;
            }
        }

        public override IProductSize ProductSize {
            get {
                return owner.ProductSize;
            }
        }

        public CompoundOrderRank OrderRank {
            get {
                return baseModifier.OrderRank;
            }
        }

        /// <summary>
        /// A modifier cooked together with its owner takes the owner's cooking time. Only a
        /// separately cooked modifier uses its own time, for the same peak flag.
        /// </summary>
        public override TimeSpan GetCookingTime(bool isTimePeak) {
            if (!isSeparate) {
                return owner.GetCookingTime(isTimePeak);
            }

            return baseModifier.GetCookingTime(isTimePeak);
        }

        internal void Update(
            IKitchenOrderModifierItem modifier, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now, decimal ownerAmount) {
            if (modifier == null) {
                throw new ArgumentNullException("modifier");
            }

            if (changesCollector == null) {
                throw new ArgumentNullException("changesCollector");
            }

            baseModifier = modifier;

            // Unless the modifier is independent of the parent amount, the stored total becomes an
            // amount per owner unit: a modifier amount of 6 on an owner amount of 3 gives 2. With
            // a dependent modifier and an ownerAmount of zero, the decimal division throws
            // DivideByZeroException.
            Amount = baseModifier.AmountIndependentOfParentAmount ? modifier.Amount : modifier.Amount / ownerAmount;
            // Must come after Amount, because it formats the value just assigned against the
            // modifier's default amount.
            AmountString = ModifiersHelper.CalculateModifierAmountString(
                Amount, modifier.DefaultAmount, modifier.HideIfDefaultAmount, false, baseModifier.AmountIndependentOfParentAmount);
            Update(modifier, modifier.ProcessingStatus, changesCollector, now, owner.Course);
        }

        /// <summary>
        /// Sets Amount directly with no division by the owner amount, and leaves AmountString as
        /// Update last computed it.
        /// </summary>
        public void UpdateAmountPreview(decimal newAmount, int newRevision) {
            Amount = newAmount;
            Revision = newRevision;
        }

        public void UpdateModifierAmountPreview(decimal newAmount) {
            Amount = newAmount;
        }
    }
}
