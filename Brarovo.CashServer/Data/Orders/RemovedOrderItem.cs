/*
 * Keeps a read-only snapshot of an order line that was removed: the product and its custom name,
 * amount, VAT and local taxes, price, cost, the waiter, the sale event ids, the cooking place and
 * type, the comment, the size and an optional parent id. Only the product is required. Every other
 * value, including a null or empty id, is stored as passed. Local taxes are copied into a new list
 * so that later changes to the source sequence do not alter the record. The private parameterless
 * constructor exists for deserialization and skips the product check.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Data.Orders {
	/// <summary>
	/// Removed order item
	/// </summary>
	public sealed class RemovedOrderItem : IRemovedOrderItem {
        [DefaultType( typeof ( Product ) )]
        private readonly IProduct dish;

        private readonly string dishCustomName;

        private readonly decimal amount;

		[DontSerializeIfDefaultValue]
		private readonly decimal vatPercent;

		private readonly decimal vatSum;

        /// <summary>
        /// Either null or a private list copy made in the constructor. It is exposed as
        /// IEnumerable, so readers cannot add to it through the property.
        /// </summary>
        private readonly IEnumerable<ILocalTaxInfo> localTaxes;

		private readonly decimal price;

		private readonly decimal cost; 

        [DefaultType( typeof ( User ) )]
        private readonly IUser waiter;

        private readonly Guid itemSaleEventId;

		/// <summary>
		/// Nullable, so the record can tell "no secondary sale event" apart from an empty id. It is
		/// set together with IsSecondaryCommonModifier, and the two are not cross-checked here.
		/// </summary>
		private readonly Guid? itemSaleEventIdSecondary;

		private readonly bool isSecondaryCommonModifier;

        [DefaultType( typeof ( CookingPlaceType ) )]
        private readonly ICookingPlaceType cookingPlaceType;

        [DefaultType( typeof ( RestaurantSection ) )]
        private readonly IRestaurantSection cookingPlace;

        [DontSerializeIfDefaultValue]
        private readonly string comment;

        [DefaultType( typeof ( ProductSize ) )]
        private readonly IProductSize productSize;

        /// <summary>
        /// This class does not derive from Entity, so this field is its own identity value. It is
        /// not compared in any equality override here.
        /// </summary>
        private readonly Guid removedOrderItemId;

		/// <summary>
		/// Nullable. A value of null means the record has no parent id, and no link to a parent is
		/// checked.
		/// </summary>
		private readonly Guid? parentId;

        private RemovedOrderItem() {}

        public RemovedOrderItem(
			Guid removedOrderItemId,
            IProduct dish,
            string dishCustomName,
            decimal amount,
			decimal vatPercent,
            decimal vatSum,
            IEnumerable<ILocalTaxInfo> localTaxes,
            decimal price,
            decimal cost,
            IUser waiter,
            Guid itemSaleEventId,
			Guid? itemSaleEventIdSecondary,
			bool isSecondaryCommonModifier,
            ICookingPlaceType cookingPlaceType,
            IRestaurantSection cookingPlace,
            string comment,
            IProductSize productSize,
			Guid? parentId
        ) {
			// The product is the only argument checked. Missing waiters, cooking places or sizes
			// are accepted as null.
			if (dish == null) {
				throw new ArgumentNullException(nameof(dish));
			}
			this.removedOrderItemId = removedOrderItemId;
            this.dish = dish;
            this.dishCustomName = dishCustomName;
            this.amount = amount;
			this.vatPercent = vatPercent;
            this.vatSum = vatSum;
            // The null-conditional ?.ToList() keeps a null tax sequence as null instead of turning
            // it into an empty list. A non-null sequence is enumerated once here.
            this.localTaxes = localTaxes?.ToList();
            this.price = price;
            this.cost = cost;
            this.waiter = waiter;
            this.itemSaleEventId = itemSaleEventId;
			this.itemSaleEventIdSecondary = itemSaleEventIdSecondary;
			this.isSecondaryCommonModifier = isSecondaryCommonModifier;
            this.cookingPlaceType = cookingPlaceType;
			this.cookingPlace = cookingPlace;
			this.comment = comment;
            this.productSize = productSize;
			this.parentId = parentId;
		}

		public IProduct Dish => dish;

		public string DishCustomName => dishCustomName;

		public decimal Amount => amount;

		public decimal VatPercent => vatPercent;

		public decimal VatSum => vatSum;

        public IEnumerable<ILocalTaxInfo> LocalTaxes => localTaxes;

        public decimal Price => price;

        public decimal Cost => cost;

		public IUser Waiter => waiter;

		public Guid ItemSaleEventId => itemSaleEventId;

		public Guid? ItemSaleEventIdSecondary => itemSaleEventIdSecondary;

		public bool IsSecondaryCommonModifier => isSecondaryCommonModifier;

		public ICookingPlaceType CookingPlaceType => cookingPlaceType;

        public IRestaurantSection CookingPlace => cookingPlace;

        public string Comment => comment;

        public IProductSize ProductSize => productSize;

		public Guid RemovedOrderItemId => removedOrderItemId;

		public Guid? ParentId => parentId;
	}
}
