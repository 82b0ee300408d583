namespace Brarovo.Data {
	using System;

	/// <summary>
	/// Данные блюда в заказе
	/// </summary>
	[Brarovo.Framework.Data.DataClassAttribute("PastOrderItem")]
	public class PastOrderItem {
		
		/// <summary>
		/// Уникальный идентификатор. Глобально уникальный. Стабильный.
		/// </summary>
		private System.Guid id;
		
		/// <summary>
		/// Сумма с учётом скидок и надбавок. С учетом количества (amount).
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal sumWithDiscounts;
		
		/// <summary>
		/// Сумма без учёта скидок и надбавок.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal sumWithoutDiscounts;
		
		/// <summary>
		/// Количество товара в товарных единицах.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal amount;
		
		/// <summary>
		/// Количество товара, за которое будет взиматься плата, в товарных единицах.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal payableAmount;
		
		/// <summary>
		/// Цена за единицу товара.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal price;
		
		/// <summary>
		/// Товар.
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		private Brarovo.Data.Product product;
		
		/// <summary>
		/// Размер товара.
		/// </summary>
		private Brarovo.Data.ProductSize productSize;
		
		/// <summary>
		/// Признак главного блюда комбо (комплекса).
		/// </summary>
		private bool isMainDish;
		
		/// <summary>
		/// Ставка налога
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal vatRate;
		
		/// <summary>
		/// Сумма налога
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal vatSum;
		
		/// <summary>
		/// Сумма налога для фискальных целей.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal ndsSumFiscal;
		
		/// <summary>
		/// Включен ли налог в цену товара
		/// </summary>
		private System.Nullable<bool> vatInPrice;
		
		/// <summary>
		/// Id налоговой категории товара. Может отсутствовать.
		/// </summary>
		private System.Nullable<System.Guid> taxCategoryId;
		
		/// <summary>
		/// Информация о надбавке 1. Если у данного блюда нет связанной с ним надбавки 1, то его поля localTaxInfo1 и localTax1InPrice будут равны null.
		/// </summary>
		private LocalTaxInfo localTaxInfo1;
		
		/// <summary>
		/// Включена ли надбавка 1 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 1, то его поля localTaxInfo1 и localTax1InPrice будут равны null.
		/// </summary>
		private System.Nullable<bool> localTax1InPrice;
		
		/// <summary>
		/// Информация о надбавке 2. Если у данного блюда нет связанной с ним надбавки 2, то его поля localTaxInfo2 и localTax2InPrice будут равны null.
		/// </summary>
		private LocalTaxInfo localTaxInfo2;
		
		/// <summary>
		/// Включена ли надбавка 2 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 2, то его поля localTaxInfo2 и localTax2InPrice будут равны null.
		/// </summary>
		private System.Nullable<bool> localTax2InPrice;
		
		/// <summary>
		/// Информация о надбавке 3. Если у данного блюда нет связанной с ним надбавки 3, то его поля localTaxInfo3 и localTax3InPrice будут равны null.
		/// </summary>
		private LocalTaxInfo localTaxInfo3;
		
		/// <summary>
		/// Включена ли надбавка 3 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 3, то его поля localTaxInfo3 и localTax3InPrice будут равны null.
		/// </summary>
		private System.Nullable<bool> localTax3InPrice;
		
		/// <summary>
		/// Информация о надбавке 4. Если у данного блюда нет связанной с ним надбавки 4, то его поля localTaxInfo4 и localTax4InPrice будут равны null.
		/// </summary>
		private LocalTaxInfo localTaxInfo4;
		
		/// <summary>
		/// Включена ли надбавка 4 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 4, то его поля localTaxInfo4 и localTax4InPrice будут равны null.
		/// </summary>
		private System.Nullable<bool> localTax4InPrice;
		
		/// <summary>
		/// Информация о надбавке 5. Если у данного блюда нет связанной с ним надбавки 5, то его поля localTaxInfo5 и localTax5InPrice будут равны null.
		/// </summary>
		private LocalTaxInfo localTaxInfo5;
		
		/// <summary>
		/// Включена ли надбавка 5 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 5, то его поля localTaxInfo5 и localTax5InPrice будут равны null.
		/// </summary>
		private System.Nullable<bool> localTax5InPrice;
		
		/// <summary>
		/// Идентификатор исходного события.
		/// </summary>
		private System.Nullable<System.Guid> sourceEventId;
		
		/// <summary>
		/// Время добавления блюда.
		/// </summary>
		private System.Nullable<System.DateTime> openTime;
		
		/// <summary>
		/// Время печати блюда. Может для некоторых блюд отсутствовать.
		/// </summary>
		private System.Nullable<System.DateTime> printTime;
		
		/// <summary>
		/// Время выдачи заказа гостю.
		/// </summary>
		private System.Nullable<System.DateTime> deliverTime;
		
		/// <summary>
		/// Место приготовления блюда.
		/// </summary>
		private Brarovo.Data.RestaurantSection cookingPlace;
		
		/// <summary>
		/// Сумма всех скидок и надбавок, наложенных на данный товар
		/// </summary>
		private Brarovo.Data.DiscountSums discountSums;
		
		/// <summary>
		/// Protected. Product stays null here even though it is marked not-null, until the property
		/// or a constructor sets it.
		/// </summary>
		protected PastOrderItem() {
		}
		
		/// <summary>
		/// Does not check Product for null, unlike the Product setter. TaxCategoryId and
		/// DiscountSums are not set here.
		/// </summary>
		public PastOrderItem(System.Guid id, decimal sumWithDiscounts, decimal sumWithoutDiscounts, decimal amount, decimal payableAmount, decimal price, Brarovo.Data.Product product, Brarovo.Data.ProductSize productSize, bool isMainDish, decimal vatRate, decimal vatSum, decimal ndsSumFiscal, System.Nullable<bool> vatInPrice, Brarovo.Data.LocalTaxInfo localTaxInfo1, System.Nullable<bool> localTax1InPrice, Brarovo.Data.LocalTaxInfo localTaxInfo2, System.Nullable<bool> localTax2InPrice, Brarovo.Data.LocalTaxInfo localTaxInfo3, System.Nullable<bool> localTax3InPrice, Brarovo.Data.LocalTaxInfo localTaxInfo4, System.Nullable<bool> localTax4InPrice, Brarovo.Data.LocalTaxInfo localTaxInfo5, System.Nullable<bool> localTax5InPrice, System.Nullable<System.Guid> sourceEventId, System.Nullable<System.DateTime> openTime, System.Nullable<System.DateTime> printTime, System.Nullable<System.DateTime> deliverTime, Brarovo.Data.RestaurantSection cookingPlace) {
			this.id = id;
			this.sumWithDiscounts = sumWithDiscounts;
			this.sumWithoutDiscounts = sumWithoutDiscounts;
			this.amount = amount;
			this.payableAmount = payableAmount;
			this.price = price;
			this.product = product;
			this.productSize = productSize;
			this.isMainDish = isMainDish;
			this.vatRate = vatRate;
			this.vatSum = vatSum;
			this.ndsSumFiscal = ndsSumFiscal;
			this.vatInPrice = vatInPrice;
			this.localTaxInfo1 = localTaxInfo1;
			this.localTax1InPrice = localTax1InPrice;
			this.localTaxInfo2 = localTaxInfo2;
			this.localTax2InPrice = localTax2InPrice;
			this.localTaxInfo3 = localTaxInfo3;
			this.localTax3InPrice = localTax3InPrice;
			this.localTaxInfo4 = localTaxInfo4;
			this.localTax4InPrice = localTax4InPrice;
			this.localTaxInfo5 = localTaxInfo5;
			this.localTax5InPrice = localTax5InPrice;
			this.sourceEventId = sourceEventId;
			this.openTime = openTime;
			this.printTime = printTime;
			this.deliverTime = deliverTime;
			this.cookingPlace = cookingPlace;
		}
		
		/// <summary>
		/// The short form. Size, the optional times, the local taxes and the cooking place all stay
		/// null, and IsMainDish stays false.
		/// </summary>
		public PastOrderItem(System.Guid id, decimal sumWithDiscounts, decimal sumWithoutDiscounts, decimal amount, decimal payableAmount, decimal price, Brarovo.Data.Product product, decimal vatRate, decimal vatSum, decimal ndsSumFiscal) {
			this.id = id;
			this.sumWithDiscounts = sumWithDiscounts;
			this.sumWithoutDiscounts = sumWithoutDiscounts;
			this.amount = amount;
			this.payableAmount = payableAmount;
			this.price = price;
			this.product = product;
			this.vatRate = vatRate;
			this.vatSum = vatSum;
			this.ndsSumFiscal = ndsSumFiscal;
		}

		/// <summary>
		/// Уникальный идентификатор. Глобально уникальный. Стабильный.
		/// </summary>
		public System.Guid Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		/// <summary>
		/// Сумма с учётом скидок и надбавок. С учетом количества (amount).
		/// </summary>
		public decimal SumWithDiscounts {
			// Already multiplied by amount. For example, 2 units at price 100 with a 10 discount
			// give 190.
			get {
				return this.sumWithDiscounts;
			}
			set {
				this.sumWithDiscounts = value;
			}
		}

		/// <summary>
		/// Сумма без учёта скидок и надбавок.
		/// </summary>
		public decimal SumWithoutDiscounts {
			get {
				return this.sumWithoutDiscounts;
			}
			set {
				this.sumWithoutDiscounts = value;
			}
		}

		/// <summary>
		/// Количество товара в товарных единицах.
		/// </summary>
		public decimal Amount {
			get {
				return this.amount;
			}
			set {
				this.amount = value;
			}
		}

		/// <summary>
		/// Количество товара, за которое будет взиматься плата, в товарных единицах.
		/// </summary>
		public decimal PayableAmount {
			// Can be less than Amount when part of the quantity is free. Prices and sums use this
			// value and not Amount.
			get {
				return this.payableAmount;
			}
			set {
				this.payableAmount = value;
			}
		}

		/// <summary>
		/// Цена за единицу товара.
		/// </summary>
		public decimal Price {
			get {
				return this.price;
			}
			set {
				this.price = value;
			}
		}

		/// <summary>
		/// Товар.
		/// </summary>
		public Brarovo.Data.Product Product {
			get {
				return this.product;
			}
			set {
				// Only this setter enforces the not-null rule. The constructors store null without
				// complaint.
				if ((value == null)) {
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.product = value;
			}
		}

		/// <summary>
		/// Размер товара.
		/// </summary>
		public Brarovo.Data.ProductSize ProductSize {
			get {
				return this.productSize;
			}
			set {
				this.productSize = value;
			}
		}

		/// <summary>
		/// Признак главного блюда комбо (комплекса).
		/// </summary>
		public bool IsMainDish {
			get {
				return this.isMainDish;
			}
			set {
				this.isMainDish = value;
			}
		}

		/// <summary>
		/// Ставка налога
		/// </summary>
		public decimal VatRate {
			get {
				return this.vatRate;
			}
			set {
				this.vatRate = value;
			}
		}

		/// <summary>
		/// Сумма налога
		/// </summary>
		public decimal VatSum {
			// VatSum and NdsSumFiscal are stored separately. They can differ, and neither is
			// worked out from VatRate.
			get {
				return this.vatSum;
			}
			set {
				this.vatSum = value;
			}
		}

		/// <summary>
		/// Сумма налога для фискальных целей.
		/// </summary>
		public decimal NdsSumFiscal {
			get {
				return this.ndsSumFiscal;
			}
			set {
				this.ndsSumFiscal = value;
			}
		}

		/// <summary>
		/// Включен ли налог в цену товара
		/// </summary>
		public System.Nullable<bool> VatInPrice {
			// Null means not known. It is not the same as false.
			get {
				return this.vatInPrice;
			}
			set {
				this.vatInPrice = value;
			}
		}

		/// <summary>
		/// Id налоговой категории товара. Может отсутствовать.
		/// </summary>
		public System.Nullable<System.Guid> TaxCategoryId {
			get {
				return this.taxCategoryId;
			}
			set {
				this.taxCategoryId = value;
			}
		}

		/// <summary>
		/// Информация о надбавке 1. Если у данного блюда нет связанной с ним надбавки 1, то его поля localTaxInfo1 и localTax1InPrice будут равны null.
		/// </summary>
		public Brarovo.Data.LocalTaxInfo LocalTaxInfo1 {
			// Slots 1 to 5 work the same way. A null info comes with a null InPrice flag. The
			// setters do not enforce this, so callers keep the pair in step.
			get {
				return this.localTaxInfo1;
			}
			set {
				this.localTaxInfo1 = value;
			}
		}

		/// <summary>
		/// Включена ли надбавка 1 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 1, то его поля localTaxInfo1 и localTax1InPrice будут равны null.
		/// </summary>
		public System.Nullable<bool> LocalTax1InPrice {
			get {
				return this.localTax1InPrice;
			}
			set {
				this.localTax1InPrice = value;
			}
		}

		/// <summary>
		/// Информация о надбавке 2. Если у данного блюда нет связанной с ним надбавки 2, то его поля localTaxInfo2 и localTax2InPrice будут равны null.
		/// </summary>
		public Brarovo.Data.LocalTaxInfo LocalTaxInfo2 {
			get {
				return this.localTaxInfo2;
			}
			set {
				this.localTaxInfo2 = value;
			}
		}

		/// <summary>
		/// Включена ли надбавка 2 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 2, то его поля localTaxInfo2 и localTax2InPrice будут равны null.
		/// </summary>
		public System.Nullable<bool> LocalTax2InPrice {
			get {
				return this.localTax2InPrice;
			}
			set {
				this.localTax2InPrice = value;
			}
		}

		/// <summary>
		/// Информация о надбавке 3. Если у данного блюда нет связанной с ним надбавки 3, то его поля localTaxInfo3 и localTax3InPrice будут равны null.
		/// </summary>
		public Brarovo.Data.LocalTaxInfo LocalTaxInfo3 {
			get {
				return this.localTaxInfo3;
			}
			set {
				this.localTaxInfo3 = value;
			}
		}

		/// <summary>
		/// Включена ли надбавка 3 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 3, то его поля localTaxInfo3 и localTax3InPrice будут равны null.
		/// </summary>
		public System.Nullable<bool> LocalTax3InPrice {
			get {
				return this.localTax3InPrice;
			}
			set {
				this.localTax3InPrice = value;
			}
		}

		/// <summary>
		/// Информация о надбавке 4. Если у данного блюда нет связанной с ним надбавки 4, то его поля localTaxInfo4 и localTax4InPrice будут равны null.
		/// </summary>
		public Brarovo.Data.LocalTaxInfo LocalTaxInfo4 {
			get {
				return this.localTaxInfo4;
			}
			set {
				this.localTaxInfo4 = value;
			}
		}

		/// <summary>
		/// Включена ли надбавка 4 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 4, то его поля localTaxInfo4 и localTax4InPrice будут равны null.
		/// </summary>
		public System.Nullable<bool> LocalTax4InPrice {
			get {
				return this.localTax4InPrice;
			}
			set {
				this.localTax4InPrice = value;
			}
		}

		/// <summary>
		/// Информация о надбавке 5. Если у данного блюда нет связанной с ним надбавки 5, то его поля localTaxInfo5 и localTax5InPrice будут равны null.
		/// </summary>
		public Brarovo.Data.LocalTaxInfo LocalTaxInfo5 {
			get {
				return this.localTaxInfo5;
			}
			set {
				this.localTaxInfo5 = value;
			}
		}

		/// <summary>
		/// Включена ли надбавка 5 в цену на товар / меню / блюдо. Если у данного блюда нет связанной с ним надбавки 5, то его поля localTaxInfo5 и localTax5InPrice будут равны null.
		/// </summary>
		public System.Nullable<bool> LocalTax5InPrice {
			get {
				return this.localTax5InPrice;
			}
			set {
				this.localTax5InPrice = value;
			}
		}

		/// <summary>
		/// Идентификатор исходного события.
		/// </summary>
		public System.Nullable<System.Guid> SourceEventId {
			get {
				return this.sourceEventId;
			}
			set {
				this.sourceEventId = value;
			}
		}

		/// <summary>
		/// Время добавления блюда.
		/// </summary>
		public System.Nullable<System.DateTime> OpenTime {
			get {
				return this.openTime;
			}
			set {
				this.openTime = value;
			}
		}

		/// <summary>
		/// Время печати блюда. Может для некоторых блюд отсутствовать.
		/// </summary>
		public System.Nullable<System.DateTime> PrintTime {
			// Null is valid for dishes that were never printed.
			get {
				return this.printTime;
			}
			set {
				this.printTime = value;
			}
		}

		/// <summary>
		/// Время выдачи заказа гостю.
		/// </summary>
		public System.Nullable<System.DateTime> DeliverTime {
			get {
				return this.deliverTime;
			}
			set {
				this.deliverTime = value;
			}
		}

		/// <summary>
		/// Место приготовления блюда.
		/// </summary>
		public Brarovo.Data.RestaurantSection CookingPlace {
			get {
				return this.cookingPlace;
			}
			set {
				this.cookingPlace = value;
			}
		}

		/// <summary>
		/// Сумма всех скидок и надбавок, наложенных на данный товар
		/// </summary>
		public Brarovo.Data.DiscountSums DiscountSums {
			// Null unless assigned. No constructor sets it.
			get {
				return this.discountSums;
			}
			set {
				this.discountSums = value;
			}
		}
	}
}
