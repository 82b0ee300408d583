/*
 * Holds the editable state of one product line in an order and builds an immutable
 * ProductOrderItem from it when asked, caching that item. Each setter returns early when the value
 * is unchanged; otherwise it calls Invalidate, which drops the cached item and passes the call up
 * to Parent so enclosing builders rebuild too. Three constructors cover a new line built from a
 * dish and its containers, a full copy of an existing item, and a copy whose dish, flags,
 * containers and barcode come from the arguments. The modifier lists are NotifyChangesList
 * instances created with this builder passed in, and choice bindings are held as builders that are
 * converted back into entries at build time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

using SC=Brarovo.CashServer.Services.ServiceFactory;

namespace Brarovo.CashServer.EntityBuilders.Orders {
	public class ProductOrderItemBuilder : CookingOrderItemBuilder, IProductOrderItemBuilder {
		private readonly IProduct dish;
		private readonly bool canSetOpenPrice;
		private readonly bool canChangeCookedDishAmount;
		private readonly ReadOnlyCollection<IContainer> fixedContainers;
		private readonly string barcode;

		private decimal amount;
		private string dishCustomName;
		private decimal? fixedPrice;
		private decimal? confirmedResultSum;
		private VatData fixedVat;
		private bool? fixedIncludeNdsInDishPrice;
		private decimal? fixedVatSum;
		private decimal? fixedAllTaxesSum;
		private IOrderEntryLocalTax fixedLocalTaxes;
		private Guid itemSaleEventId;
		private Guid itemCookingEventId;
		private IProductCategory category;
		private Guid? priceListDocumentId;

		/// <summary>
		/// Exposes the mutable list through the read-only interface by a cast, without copying;
		/// reading the property throws InvalidCastException if the list object does not implement
		/// that IReadOnlyList type.
		/// </summary>
		IReadOnlyList<IChoiceBindingEntry> IProductOrderItem.ChoiceBindingEntries => (IReadOnlyList<IChoiceBindingEntry>)ChoiceBindingEntries;

		IReadOnlyList<IFixedSimpleChoiceBinding> IProductOrderItem.FixedSimpleModifiers => (IReadOnlyList<IFixedSimpleChoiceBinding>)FixedSimpleModifiers;

		IReadOnlyList<IFixedGroupChoiceBinding> IProductOrderItem.FixedGroupModifiers => (IReadOnlyList<IFixedGroupChoiceBinding>)FixedGroupModifiers;

		public IProduct Dish => dish;

		public bool CanSetOpenPrice => canSetOpenPrice;

		public bool CanChangeCookedDishAmount => canChangeCookedDishAmount;

		public ReadOnlyCollection<IContainer> FixedContainers => fixedContainers;

		public string Barcode => barcode;

		public decimal Amount {
			get { return amount; }
			set {
				// The range check runs before the equality test, so an out-of-range value throws
				// even when it equals the stored amount. Only an upper bound exists: 999999.999 is
				// accepted, 1000000 throws, and zero or negative amounts pass.
				CheckAmount(value);
				if (amount == value) {
					return;
				}

				amount = value;
				Invalidate();
			}
		}

		private void CheckAmount(decimal value) {
			if (value > 999999.999m) {
				throw new ArgumentOutOfRangeException("value", value, $"Item amount cannot be greater than {999999.999m}");
			}
		}

		/// <summary>
		/// Same pattern as the setters below: assigning the current value does nothing, and any
		/// other value invalidates the cached item.
		/// </summary>
		public string DishCustomName {
			get { return dishCustomName; }
			set {
				if (dishCustomName == value) {
					return;
				}
				dishCustomName = value;
				Invalidate();
			}
		}

		public decimal? FixedPrice {
			get { return fixedPrice; }
			set {
				if (fixedPrice == value) {
					return;
				}
				fixedPrice = value;
				Invalidate();
			}
		}

		public decimal? ConfirmedResultSum {
			get { return confirmedResultSum; }
			set {
				if (confirmedResultSum == value) {
					return;
				}
				confirmedResultSum = value;
				Invalidate();
			}
		}

		public VatData FixedVat {
			get { return fixedVat; }
			set {
				if (fixedVat == value) {
					return;
				}
				fixedVat = value;
				Invalidate();
			}
		}

		public bool? FixedIncludeNdsInDishPrice {
			get { return fixedIncludeNdsInDishPrice; }
			set {
				if (fixedIncludeNdsInDishPrice == value) {
					return;
				}
				fixedIncludeNdsInDishPrice = value;
				Invalidate();
			}
		}

		public decimal? FixedVatSum {
			get { return fixedVatSum; }
			set {
				if (fixedVatSum == value) {
					return;
				}
				fixedVatSum = value;
				Invalidate();
			}
		}

		public decimal? FixedAllTaxesSum {
			get { return fixedAllTaxesSum; }
			set {
				if (fixedAllTaxesSum == value) {
					return;
				}
				fixedAllTaxesSum = value;
				Invalidate();
			}
		}

		public IOrderEntryLocalTax FixedLocalTaxes {
			get { return fixedLocalTaxes; }
			set {
				// For an interface-typed property, == compares references, so a different object
				// with equal contents still counts as a change and invalidates.
				if (fixedLocalTaxes == value) {
					return;
				}
				fixedLocalTaxes = value;
				Invalidate();
			}
		}

		public Guid ItemSaleEventId {
			get { return itemSaleEventId; }
			set {
				if (itemSaleEventId == value) {
					return;
				}
				itemSaleEventId = value;
				Invalidate();
			}
		}

		public Guid ItemCookingEventId {
			get { return itemCookingEventId; }
			set {
				if (itemCookingEventId == value) {
					return;
				}
				itemCookingEventId = value;
				Invalidate();
			}
		}

		public IProductCategory Category {
			get { return category; }
			set {
				if (category == value) {
					return;
				}
				category = value;
				Invalidate();
			}
		}

		public Guid? PriceListDocumentId {
			get { return priceListDocumentId; }
			set {
				if (priceListDocumentId == value) {
					return;
				}
				priceListDocumentId = value;
				Invalidate();
			}
		}

		private decimal? openPrice;
		public decimal? OpenPrice {
			get { return openPrice; }
			set {
				if (openPrice == value) {
					return;
				}
				openPrice = value;
				Invalidate();
			}
		}

		private decimal? predefinedPrice;
		public decimal? PredefinedPrice {
			get { return predefinedPrice; }
			set {
				if (predefinedPrice == value) {
					return;
				}
				predefinedPrice = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The first constructor starts this at -1, which is not a valid index into
		/// FixedContainers; the copying constructors take the source item's value.
		/// </summary>
		private int selectedContainerIndex;
		public int SelectedContainerIndex {
			get { return selectedContainerIndex; }
			set {
				if (selectedContainerIndex == value) {
					return;
				}
				selectedContainerIndex = value;
				Invalidate();
			}
		}

		private IFlyerDiscountItem flyerDiscount;
		public IFlyerDiscountItem FlyerDiscount {
			get { return flyerDiscount; }
			set {
				if (flyerDiscount == value) {
					return;
				}
				flyerDiscount = value;
				Invalidate();
			}
		}
		
		private Guid releasedProductId;

		public Guid ReleasedProductId {
			get => releasedProductId;
			set {
				if (releasedProductId == value) {
					return;
				}

				releasedProductId = value;
				Invalidate();
			}
		}

		private ICommodityMarkInfo commodityMark;
		public ICommodityMarkInfo CommodityMark {
			get => commodityMark;
			set {
				if (commodityMark == value) {
					return;
				}
				commodityMark = value;
				Invalidate();
			}
		}

		private bool isCommodityMarkScanningSkipped;
		public bool IsCommodityMarkScanningSkipped {
			get => isCommodityMarkScanningSkipped;
			set {
				if (isCommodityMarkScanningSkipped == value) {
					return;
				}
				isCommodityMarkScanningSkipped = value;
				Invalidate();
			}
		}

		private IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;
		public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes {
			get => codes;
			set {
				// Compared by reference: assigning a new list with the same codes still
				// invalidates.
				if (codes == value) {
					return;
				}

				codes = value;
				Invalidate();
			}
		}

		public IList<IChoiceBindingEntryBuilder> ChoiceBindingEntries {
			get { return choiceBindingEntries; }
		}

		public IList<IFixedSimpleChoiceBinding> FixedSimpleModifiers {
			get { return fixedSimpleModifiers; }
		}

		public IList<IFixedGroupChoiceBinding> FixedGroupModifiers {
			get { return fixedGroupModifiers; }
		}

		private readonly IList<IChoiceBindingEntryBuilder> choiceBindingEntries;
		private readonly IList<IFixedSimpleChoiceBinding> fixedSimpleModifiers;
		private readonly IList<IFixedGroupChoiceBinding> fixedGroupModifiers;

		/// <summary>
		/// Builds a new line from scratch. Dish and fixedContainers must not be null, while barcode
		/// may be. Amount and the other settable fields keep their default values, and no cached
		/// item exists yet, so the first ToProductOrderItem call builds one.
		/// </summary>
		public ProductOrderItemBuilder(Guid id, IProduct dish, bool canSetOpenPrice, bool canChangeCookedDishAmount, ReadOnlyCollection<IContainer> fixedContainers, string barcode)
			: base(id) {
			if (dish == null) {
				throw new ArgumentNullException("dish");
			}
			if (fixedContainers == null) {
				throw new ArgumentNullException("fixedContainers");
			}
			this.dish = dish;
			this.canSetOpenPrice = canSetOpenPrice;
			this.canChangeCookedDishAmount = canChangeCookedDishAmount;
			this.fixedContainers = fixedContainers;
			this.barcode = barcode;
			selectedContainerIndex = -1;
			choiceBindingEntries = new NotifyChangesList<IChoiceBindingEntryBuilder>(this);
			fixedSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this);
			fixedGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this);
		}

		public ProductOrderItemBuilder(IProductOrderItem productOrderItem)
			: base(productOrderItem) {
			if (productOrderItem == null) {
				throw new ArgumentNullException("productOrderItem");
			}
			// Reusing a source that is not a builder as the cached result lets ToProductOrderItem
			// return it unchanged until the first modification. A source that is itself a builder
			// is not cached, so a fresh item is built on the first request.
			if (!(productOrderItem is Services.EntityBuilders.IEntityBuilder)) {
				this.productOrderItem = productOrderItem;
			}
			// Fields are assigned directly rather than through the setters, so CheckAmount and
			// Invalidate do not run while copying; an amount over the limit is taken as it is.
			amount = productOrderItem.Amount;
			dish = productOrderItem.Dish;
			dishCustomName = productOrderItem.DishCustomName;
			fixedPrice = productOrderItem.FixedPrice;
			confirmedResultSum = productOrderItem.ConfirmedResultSum;
			fixedVat = productOrderItem.FixedVat;
			fixedIncludeNdsInDishPrice = productOrderItem.FixedIncludeNdsInDishPrice;
			fixedVatSum = productOrderItem.FixedVatSum;
			fixedAllTaxesSum = productOrderItem.FixedAllTaxesSum;
			fixedLocalTaxes = productOrderItem.FixedLocalTaxes;
			itemSaleEventId = productOrderItem.ItemSaleEventId;
			itemCookingEventId = productOrderItem.ItemCookingEventId;
			category = productOrderItem.Category;
			priceListDocumentId = productOrderItem.PriceListDocumentId;
			canSetOpenPrice = productOrderItem.CanSetOpenPrice;
			canChangeCookedDishAmount = productOrderItem.CanChangeCookedDishAmount;
			openPrice = productOrderItem.OpenPrice;
			predefinedPrice = productOrderItem.PredefinedPrice;
			fixedContainers = productOrderItem.FixedContainers;
			selectedContainerIndex = productOrderItem.SelectedContainerIndex;
			flyerDiscount = productOrderItem.FlyerDiscount;
			releasedProductId = productOrderItem.ReleasedProductId;
			commodityMark = productOrderItem.CommodityMark;
			barcode = productOrderItem.Barcode;
			isCommodityMarkScanningSkipped = productOrderItem.IsCommodityMarkScanningSkipped;
			codes = productOrderItem.Codes;

			fixedSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, productOrderItem.FixedSimpleModifiers);
			fixedGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, productOrderItem.FixedGroupModifiers);

			// Each stored choice-binding entry is wrapped in a builder through the data factory,
			// with this builder passed as its parent argument. The fixed modifiers, by contrast,
			// are copied as they are.
			choiceBindingEntries = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, productOrderItem.ChoiceBindingEntries.Select(i => SC.Instance.DataFactory.CreateBuilder(i, this)));
		}

		/// <summary>
		/// Copies state from productOrderItem but takes dish, the two permission flags, containers
		/// and barcode from the arguments. No cached item is kept, so the first ToProductOrderItem
		/// call always builds a new one. The choice-binding list starts empty rather than being
		/// copied from the item.
		/// </summary>
		public ProductOrderItemBuilder(Guid id, IProduct dish, bool canSetOpenPrice, bool canChangeCookedDishAmount, ReadOnlyCollection<IContainer> fixedContainers, string barcode, IProductOrderItem productOrderItem)
			: base(id, productOrderItem) {
			if (dish == null) {
				throw new ArgumentNullException("dish");
			}
			if (fixedContainers == null) {
				throw new ArgumentNullException("fixedContainers");
			}
			if (productOrderItem == null) {
				throw new ArgumentNullException("productOrderItem");
			}
			this.dish = dish;
			this.canSetOpenPrice = canSetOpenPrice;
			this.canChangeCookedDishAmount = canChangeCookedDishAmount;
			this.fixedContainers = fixedContainers;
			this.barcode = barcode;
			choiceBindingEntries = new NotifyChangesList<IChoiceBindingEntryBuilder>(this);
			amount = productOrderItem.Amount;
			dishCustomName = productOrderItem.DishCustomName;
			fixedPrice = productOrderItem.FixedPrice;
			confirmedResultSum = productOrderItem.ConfirmedResultSum;
			fixedVat = productOrderItem.FixedVat;
			fixedIncludeNdsInDishPrice = productOrderItem.FixedIncludeNdsInDishPrice;
			fixedVatSum = productOrderItem.FixedVatSum;
			fixedAllTaxesSum = productOrderItem.FixedAllTaxesSum;
			fixedLocalTaxes = productOrderItem.FixedLocalTaxes;
			itemSaleEventId = productOrderItem.ItemSaleEventId;
			itemCookingEventId = productOrderItem.ItemCookingEventId;
			category = productOrderItem.Category;
			priceListDocumentId = productOrderItem.PriceListDocumentId;
			openPrice = productOrderItem.OpenPrice;
			predefinedPrice = productOrderItem.PredefinedPrice;
			selectedContainerIndex = productOrderItem.SelectedContainerIndex;
			flyerDiscount = productOrderItem.FlyerDiscount;
			releasedProductId = productOrderItem.ReleasedProductId;
			commodityMark = productOrderItem.CommodityMark;
			isCommodityMarkScanningSkipped = productOrderItem.IsCommodityMarkScanningSkipped;
			codes = productOrderItem.Codes;

			fixedSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, productOrderItem.FixedSimpleModifiers);
			fixedGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, productOrderItem.FixedGroupModifiers);
		}

		/// <summary>
		/// Clears only this builder's cache, then propagates upward so every ancestor also drops
		/// its cached result.
		/// </summary>
		public override void Invalidate() {
			productOrderItem = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}
		IProductOrderItem productOrderItem;
		/// <summary>
		/// Builds the item once and returns the same instance on later calls until a change calls
		/// Invalidate. Choice-binding builders are converted through ToChoiceBindingEntry, while
		/// the fixed modifier lists and containers are passed as they are.
		/// </summary>
		public virtual IProductOrderItem ToProductOrderItem() {
			return productOrderItem ?? (productOrderItem = new ProductOrderItem(Id, GuestId, CookingPlace, AdditionalCookingPlaces,
				CookingPlaceType, PrintTime, Waiter, OrderRank, DeletionMethod,
				ServeGroupNumber, HasMix, MixDeleted,
				CookingStartTime, CookingFinishTime, PackedTime, ServeTime, AutoServicePrintDelayStart, CookingStartedByWaiter, ServedOrUnservedByUser, Course, FastCode, Comment,
				CookingRequiredTime, ProductSize, CopiedFromItemId, ServiceCheques,
				Amount, Dish, DishCustomName,
				FixedPrice, ConfirmedResultSum, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, FixedAllTaxesSum, FixedLocalTaxes, ItemSaleEventId, ItemCookingEventId,
				Category, PriceListDocumentId,
				CanSetOpenPrice, CanChangeCookedDishAmount, OpenPrice, PredefinedPrice, ChoiceBindingEntries.Select(i => i.ToChoiceBindingEntry()), FixedSimpleModifiers, FixedGroupModifiers,
				FixedContainers, SelectedContainerIndex, FlyerDiscount, releasedProductId, commodityMark, barcode, isCommodityMarkScanningSkipped, codes));
		}

		/// <summary>
		/// Sealed so that callers using the base-class method get the same cached object that
		/// ToProductOrderItem returns.
		/// </summary>
		public sealed override ICookingOrderItem ToCookingOrderItem() {
			return ToProductOrderItem();
		}
	}
}
