using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Абстрактный пункт любого входящего документа
	/// </summary>
	[DataClass("AbstractInvoiceItem")]
	public abstract class AbstractInvoiceItem : AbstractProductWithUnitDocumentItem
	{
		/// <summary>
		/// Родительский документ
		/// </summary>
		[NotNullField]
		private AbstractInvoiceDocument invoice;
		/// <summary>
		/// Assigning null throws ArgumentNullException, which keeps the NotNull mark on the field
		/// true after construction.
		/// </summary>
		public AbstractInvoiceDocument Invoice
		{
			get { return this.invoice; }
			set
			{
			    if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
			    this.invoice = value;
			}
		}

		/// <summary>
		/// Склад
		/// </summary>
		private Store store;
		public Store Store
		{
			get { return this.store; }
			set { this.store = value; }
		}

		/// <summary>
		/// Код накладной
		/// </summary>
		private string code;
		public string Code
		{
			get { return this.code; }
			set { this.code = value; }
		}

		/// <summary>
		/// Цена с налогом
		/// </summary>
		private decimal? price;
		public decimal? Price
		{
			get { return this.price; }
			set { this.price = value; }
		}

		/// <summary>
		/// Цена без налога
		/// </summary>
		[HasDefaultValue]
		private decimal priceWithoutNds;
		/// <summary>
		/// The net price is a plain decimal with a default of zero, while the gross Price and Sum
		/// are nullable, so an unset net price reads as 0 rather than as missing.
		/// </summary>
		public decimal PriceWithoutNds
		{
			get { return this.priceWithoutNds; }
			set { this.priceWithoutNds = value; }
		}

		/// <summary>
		/// Ед. измерения цены
		/// </summary>
		private MeasureUnit priceUnit;
		public MeasureUnit PriceUnit
		{
			get { return this.priceUnit; }
			set { this.priceUnit = value; }
		}

		/// <summary>
		/// Сумма с налогом
		/// </summary>
		private decimal? sum;
		public decimal? Sum
		{
			get { return this.sum; }
			set { this.sum = value; }
		}

		/// <summary>
		/// Процент НДС из входящих
		/// </summary>
		private decimal? ndsPercent;
		public decimal? NdsPercent
		{
			get { return this.ndsPercent; }
			set { this.ndsPercent = value; }
		}

		/// <summary>
		/// Сумма без налога
		/// </summary>
		private decimal? sumWithoutNds;
		public decimal? SumWithoutNds
		{
			get { return this.sumWithoutNds; }
			set { this.sumWithoutNds = value; }
		}

		/// <summary>
		/// Сумма скидки
		/// </summary>
		private decimal? discountSum;
		public decimal? DiscountSum
		{
			get { return this.discountSum; }
			set { this.discountSum = value; }
		}

		/// <summary>
		/// Фактический удельный вес ед. измерения товара
		/// </summary>
		private decimal? actualUnitWeight;
		public decimal? ActualUnitWeight
		{
			get { return this.actualUnitWeight; }
			set { this.actualUnitWeight = value; }
		}

		/// <summary>
		/// Фактическое кол-во товара ед. measurementUnit
		/// </summary>
		private decimal? actualAmount;
		public decimal? ActualAmount
		{
			get { return this.actualAmount; }
			set { this.actualAmount = value; }
		}

		/// <summary>
		/// Товар у поставщика
		/// </summary>
		private Product supplierProduct;
		public Product SupplierProduct
		{
			get { return this.supplierProduct; }
			set { this.supplierProduct = value; }
		}

		/// <summary>
		/// Номер таможенной декларации
		/// </summary>
		private string customsDeclarationNumber;
		public string CustomsDeclarationNumber
		{
			get { return this.customsDeclarationNumber; }
			set { this.customsDeclarationNumber = value; }
		}

		/// <summary>
		/// Срок годности накладной
		/// </summary>
		private DateTime? expireDate;
		public DateTime? ExpireDate
		{
			get { return this.expireDate; }
			set { this.expireDate = value; }
		}

		/// <summary>
		/// Комментарий
		/// </summary>
		private string comment;
		public string Comment
		{
			get { return this.comment; }
			set { this.comment = value; }
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractInvoiceItem()
		{}
		
		protected AbstractInvoiceItem(Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, AbstractInvoiceDocument invoice, Store store, string code, decimal? price, decimal priceWithoutNds, MeasureUnit priceUnit, decimal? sum) : base(id, num, product, amount, amountUnit)
		{
			// The constructors write the field directly and skip the null check in the Invoice
			// setter, so a null document passed here is stored as is; only later assignments
			// through the property reject null.
			this.invoice = invoice;
			this.store = store;
			this.code = code;
			this.price = price;
			this.priceWithoutNds = priceWithoutNds;
			this.priceUnit = priceUnit;
			this.sum = sum;
		}
		
		protected AbstractInvoiceItem(Guid id, Product product, decimal amount, AbstractInvoiceDocument invoice, decimal priceWithoutNds) : base(id, product, amount)
		{
			// The short constructor sets only the parent document and the net price; store, code,
			// gross price, price unit and sum stay null.
			this.invoice = invoice;
			this.priceWithoutNds = priceWithoutNds;
		}
	}
}
