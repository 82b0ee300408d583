/*
 * Holds one ordinary product line of an order. The line records the product, its amount, the price
 * and tax figures fixed for it, the chosen modifiers and containers, and the marking, barcode and
 * identifier-code data. The public constructor passes the cooking and placement data to
 * CookingOrderItem. It then rejects a null product, null modifier or container collections, and
 * null modifier elements. It copies the three modifier sequences into new lists, stores the rest
 * as given, and calls CheckInvariants last to enforce the open-price and container-index rules.
 * The protected parameterless constructor runs none of these checks. Every field is readonly and
 * exposed through get-only properties.
 */
using Brarovo.CashServer.Data.Common;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brarovo.CashServer.Data.Orders {
	/// <summary>
	/// Item of any product order. Non-mix item of order, such as pizza or usual dish.
	/// </summary>
	[CashServerDataClass]
    public class ProductOrderItem : CookingOrderItem, IProductOrderItem {
		/// <summary>
		/// Количество для предустановленного заказа. Если отличается от 1, это значит, что позиция была обогащена.
		/// </summary>
		private readonly decimal amount;

        /// <summary>
        /// Never null after the public constructor. CheckInvariants reads Dish.IsForPurchase to
        /// decide which sign an open price may have.
        /// </summary>
        [DefaultType( typeof ( Product ) )]
        private readonly IProduct dish;

        private readonly string dishCustomName;

		/// <summary>
		/// Цена с одной позиции. Для нормальных блюд LSFix(Цена(позиция) / Количество(позиция)) = LSFix(Цена(синглтон))
		/// </summary>
		private readonly decimal? fixedPrice;

		private readonly decimal? confirmedResultSum;

		private readonly VatData fixedVat;

		private readonly bool? fixedIncludeNdsInDishPrice;

		private readonly decimal? fixedVatSum;

		private readonly decimal? fixedAllTaxesSum;

        [DefaultType( typeof ( OrderEntryLocalTax ) )]
		private readonly IOrderEntryLocalTax fixedLocalTaxes;
        
        private readonly Guid itemSaleEventId;

        private readonly Guid itemCookingEventId;

        [DefaultType( typeof ( ProductCategory ) )]
        private readonly IProductCategory category;

        private readonly Guid? priceListDocumentId;

#pragma warning disable 649
        /// <summary>
        /// Может ли блюдо цениться по НЕпредопределенной цене (пользовательской)
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool canSetOpenPrice;

        /// <summary>
        /// Может ли высчитываться сумма заказа по количеству блюда (влияет на расчет суммы)
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool canChangeCookedDishAmount;
#pragma warning restore 649

        /// <summary>
        /// Произвольная цена заказа (ручная) - может не задаваться
        /// </summary>
        private readonly decimal? openPrice;

		/// <summary>
		/// Предопределенная цена, для заказов, по предустановленным ценам баланса (продажа билетов на аттракционы, быстрые платежи и пр.)
		/// </summary>
		private readonly decimal? predefinedPrice;

        /// <summary>
        /// The empty initializer means an instance made by the parameterless constructor starts
        /// with an empty list, not null. The public constructor replaces it with its own copy of
        /// the caller's sequence.
        /// </summary>
        [DefaultCollectionItemType( typeof ( ChoiceBindingEntry ) )]
        private readonly IReadOnlyList<IChoiceBindingEntry> choiceBindingEntries = Array.Empty<IChoiceBindingEntry>();

        [DefaultCollectionItemType(typeof(FixedSimpleChoiceBinding))]
        private readonly IReadOnlyList<IFixedSimpleChoiceBinding> fixedSimpleModifiers = Array.Empty<IFixedSimpleChoiceBinding>();

        [DefaultCollectionItemType(typeof(FixedGroupChoiceBinding))]
        private readonly IReadOnlyList<IFixedGroupChoiceBinding> fixedGroupModifiers = Array.Empty<IFixedGroupChoiceBinding>();

        /// <summary>
        /// Unlike the three lists above, this field has no initializer. The public constructor
        /// requires it to be non-null and stores the same collection object it receives, without
        /// copying it.
        /// </summary>
        [DefaultCollectionItemType(typeof(Container))]
        private readonly ReadOnlyCollection<IContainer> fixedContainers;

        /// <summary>
        /// Must be -1 or a valid index into FixedContainers. With three containers, -1, 0, 1 and 2
        /// pass and 3 throws. With no containers, only -1 passes.
        /// </summary>
        private readonly int selectedContainerIndex;

        [DefaultType( typeof ( FlyerDiscountItem ) )]
        private readonly IFlyerDiscountItem flyerDiscount;

		/// <summary>
		/// Отпущенный продукт, по физической номенклатуре. Используется для расчета зависимой от отпущенного товара (выход продукта) себестоимости.
		/// </summary>
		[DontSerializeIfDefaultValue]
    	private readonly Guid releasedProductId;
		private readonly ICommodityMarkInfo commodityMark;
		private readonly string barcode;
		private readonly bool isCommodityMarkScanningSkipped;
        /// <summary>
        /// Stored by reference exactly as passed. The constructor does not copy it or check it for
        /// null.
        /// </summary>
        private readonly IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;


        /// <summary>
        /// Constructor required for data serialization and deserialization.
        /// </summary>
        protected ProductOrderItem() {}

		/// <summary>
		/// Base-class arguments are forwarded first, so CookingOrderItem finishes its own setup
		/// before anything here is validated or assigned.
		/// </summary>
		public ProductOrderItem(
			Guid id,
            Guid guestId,
            IRestaurantSection cookingPlace,
            IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
            ICookingPlaceType cookingPlaceType,
            DateTime? printTime,
            IUser waiter,
            int orderRank,
            IOrderDeletionMethod deletionMethod,
            int serveGroupNumber,
            bool hasMix,
            bool mixDeleted,
            DateTime? cookingStartTime,
            DateTime? cookingFinishTime,
            DateTime? packedTime,
			DateTime? serveTime, 
			DateTime? autoServicePrintDelayStart,
			bool cookingStartedByWaiter,
			bool servedOrUnservedByUser,
            int course,
            string fastCode,
            IProductOrderItemComment comment,
            TimeSpan? cookingRequiredTime,
            IProductSize productSize,
            Guid copiedFromItemId,
            IEnumerable<int> serviceCheques,
            decimal amount,
            IProduct dish,
            string dishCustomName,
			decimal? fixedPrice,
            decimal? confirmedResultSum,
			VatData fixedVat,
			bool? fixedIncludeNdsInDishPrice,
			decimal? fixedVatSum,
			decimal? fixedAllTaxesSum,
			IOrderEntryLocalTax fixedLocalTaxes,
			Guid itemSaleEventId,
            Guid itemCookingEventId,
            IProductCategory category,
            Guid? priceListDocumentId,
			bool canSetOpenPrice,
            bool canChangeCookedDishAmount,
            decimal? openPrice,
            decimal? predefinedPrice,
            IEnumerable<IChoiceBindingEntry> choiceBindingEntries,
            IEnumerable<IFixedSimpleChoiceBinding> fixedSimpleModifiers,
            IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers,
            ReadOnlyCollection<IContainer> fixedContainers,
			int selectedContainerIndex,
			IFlyerDiscountItem flyerDiscount,
			Guid releasedProductId,
			ICommodityMarkInfo commodityMark,
			string barcode,
			bool isCommodityMarkScanningSkipped,
            IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes
        ) : base( id,
                  guestId,
                  cookingPlace,
                  additionalCookingPlaces,
                  cookingPlaceType,
                  printTime,
                  waiter,
                  orderRank,
                  deletionMethod,
                  serveGroupNumber,
                  hasMix,
                  mixDeleted,
                  cookingStartTime,
                  cookingFinishTime,
                  packedTime,
				  serveTime,
				  autoServicePrintDelayStart,
				  cookingStartedByWaiter,
				  servedOrUnservedByUser,
                  course,
                  fastCode, 
                  comment, 
                  cookingRequiredTime, 
                  productSize, 
                  copiedFromItemId,
                  serviceCheques
            ) {
            // A null product is rejected up front because CheckInvariants dereferences Dish when
            // an open price is set.
            if ( dish == null ) {
                throw new ArgumentNullException( nameof( dish ) );
            }
            if ( choiceBindingEntries == null ) {
                throw new ArgumentNullException( nameof( choiceBindingEntries ) );
            }
            if ( fixedSimpleModifiers == null ) {
                throw new ArgumentNullException( nameof( fixedSimpleModifiers ) );
            }
            if ( fixedGroupModifiers == null ) {
                throw new ArgumentNullException( nameof( fixedGroupModifiers ) );
            }
            if ( fixedContainers == null ) {
                throw new ArgumentNullException( nameof( fixedContainers ) );
            }

            // Each Any call enumerates the sequence once, and the ToList calls below enumerate it
            // again. A lazily produced sequence is therefore evaluated twice.
            if (choiceBindingEntries.Any( i => i == null)) {
                throw new ArgumentException("Collection contains null elements", nameof( choiceBindingEntries ));
            }
            if (fixedSimpleModifiers.Any(i => i == null)) {
                throw new ArgumentException("Collection contains null elements", nameof(fixedSimpleModifiers));
            }
            if (fixedGroupModifiers.Any(i => i == null)) {
                throw new ArgumentException("Collection contains null elements", nameof(fixedGroupModifiers));
            }


            this.amount = amount;
            this.dish = dish;
            this.dishCustomName = dishCustomName;
            this.fixedPrice = fixedPrice;
            this.confirmedResultSum = confirmedResultSum;
			this.fixedVat = fixedVat;
			this.fixedIncludeNdsInDishPrice = fixedIncludeNdsInDishPrice;
			this.fixedVatSum = fixedVatSum;
			this.fixedAllTaxesSum = fixedAllTaxesSum;
			this.fixedLocalTaxes = fixedLocalTaxes;
            this.itemSaleEventId = itemSaleEventId;
            this.itemCookingEventId = itemCookingEventId;
            this.category = category;
            this.priceListDocumentId = priceListDocumentId;
            this.canSetOpenPrice = canSetOpenPrice;
            this.canChangeCookedDishAmount = canChangeCookedDishAmount;
			this.openPrice = openPrice;
			this.predefinedPrice = predefinedPrice;
			// ToList takes a snapshot, so later changes to the caller's sequence do not reach this
			// item. The elements themselves are shared, not cloned.
			this.choiceBindingEntries = choiceBindingEntries.ToList();
            this.fixedSimpleModifiers = fixedSimpleModifiers.ToList();
            this.fixedGroupModifiers = fixedGroupModifiers.ToList();
			this.fixedContainers = fixedContainers;
			this.selectedContainerIndex = selectedContainerIndex;
			this.flyerDiscount = flyerDiscount;
			this.releasedProductId = releasedProductId;
			this.commodityMark = commodityMark;
			this.barcode = barcode;
			this.isCommodityMarkScanningSkipped = isCommodityMarkScanningSkipped;
			this.codes = codes;
			// CheckInvariants reads the properties backed by the fields just assigned, so it has
			// to run after every assignment. If it threw earlier, the null reads would let invalid
			// values pass.
			CheckInvariants();
		}

        /// <summary>
        /// Throws on the first broken rule, so only one problem is reported per failing
        /// construction. A null OpenPrice passes both sign checks, because lifted comparisons with
        /// null give false.
        /// </summary>
        private void CheckInvariants() {
            // An open price is allowed only when CanSetOpenPrice is true. Even an open price of 0
            // is rejected if the item does not allow open prices.
            if ( this.OpenPrice.HasValue && !this.CanSetOpenPrice ) {
                throw new ArgumentException( "Order item has open price, but doesn't support open prices.", nameof( openPrice ) );
            }

            // For products not marked for purchase, the open price must be zero or positive. For
            // example, -5 on such a product throws here.
            if ( this.OpenPrice < 0 && !this.Dish.IsForPurchase ) {
                throw new ArgumentOutOfRangeException( nameof( openPrice ), this.OpenPrice, "Open price must be greater than or equal to zero." );
            }

            // For purchase products the sign rule is reversed: -5 passes and 5 throws. Zero is
            // accepted in both cases.
            if ( this.OpenPrice > 0 && this.Dish.IsForPurchase) {
                throw new ArgumentOutOfRangeException(nameof(openPrice), this.OpenPrice, "Open price must be less than or equal to zero.");
            }

            // The lower bound is -1 rather than 0, so -1 is accepted as a value that points at no
            // container.
            if (this.SelectedContainerIndex < -1 || this.SelectedContainerIndex >= this.FixedContainers.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(selectedContainerIndex), SelectedContainerIndex, "Selected container index is out of fixed containers range.");
            }
        }

        /// <summary>
        /// The field comment notes that a value other than 1 means the line was enriched. Nothing
        /// here validates the value, so zero or negative amounts are stored as given.
        /// </summary>
        public decimal Amount => amount;

        public IProduct Dish => dish;

        public string DishCustomName => dishCustomName;

        public decimal? FixedPrice => fixedPrice;

        public decimal? ConfirmedResultSum => confirmedResultSum;

        public VatData FixedVat => fixedVat;

        public bool? FixedIncludeNdsInDishPrice => fixedIncludeNdsInDishPrice;

        public decimal? FixedVatSum => fixedVatSum;

        public decimal? FixedAllTaxesSum => fixedAllTaxesSum;

        public IOrderEntryLocalTax FixedLocalTaxes => fixedLocalTaxes;

        public Guid ItemSaleEventId => itemSaleEventId;

        public Guid ItemCookingEventId => itemCookingEventId;

        public IProductCategory Category => category;

        public Guid? PriceListDocumentId => priceListDocumentId;
        public bool CanSetOpenPrice => canSetOpenPrice;

        public bool CanChangeCookedDishAmount => canChangeCookedDishAmount;
        
        public decimal? OpenPrice => openPrice;

        public decimal? PredefinedPrice => predefinedPrice;

        /// <summary>
        /// Returns the list copied in the constructor. Consumers see it as read-only through the
        /// interface, but it is a List underneath.
        /// </summary>
        public IReadOnlyList<IChoiceBindingEntry> ChoiceBindingEntries => choiceBindingEntries;

        public IReadOnlyList<IFixedSimpleChoiceBinding> FixedSimpleModifiers => fixedSimpleModifiers;

        public IReadOnlyList<IFixedGroupChoiceBinding> FixedGroupModifiers => fixedGroupModifiers;

        /// <summary>
        /// Returns the same ReadOnlyCollection instance the caller passed, so it reflects any
        /// changes made to the list that collection wraps.
        /// </summary>
        public ReadOnlyCollection<IContainer> FixedContainers => fixedContainers;

        public int SelectedContainerIndex => selectedContainerIndex;

        public IFlyerDiscountItem FlyerDiscount => flyerDiscount;

        public Guid ReleasedProductId => releasedProductId;

        public ICommodityMarkInfo CommodityMark => commodityMark;

        public string Barcode => barcode;

        public bool IsCommodityMarkScanningSkipped => isCommodityMarkScanningSkipped;

        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes => codes;
    }
}
