using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Абстрактная позиция расходного документа-основания, создаваемого при списании по сборочной карте. На основе ProductSizeBaseDocumentItem
	/// </summary>
	[DataClass("AbstractAssemblyWriteoffOutgoingItem")]
	public abstract class AbstractAssemblyWriteoffOutgoingItem : AbstractInvoiceItem, ProductSizeDocumentItem, WithProductSize, AssemblyWriteoffItem
	{
		/// <summary>
		/// Размер
		/// </summary>
		private ProductSize productSize;
		public ProductSize ProductSize
		{
			get { return this.productSize; }
			set { this.productSize = value; }
		}

		/// <summary>
		/// Коэффициент пересчета количества РАСХОДА товара на выбранный размер
		/// </summary>
		[HasDefaultValue]
		private decimal amountFactor;
		/// <summary>
		/// Factor applied to the outgoing amount for the chosen size, for example an amount of 2
		/// with a factor of 0.5 gives 1; it defaults to zero, not one.
		/// </summary>
		public decimal AmountFactor
		{
			get { return this.amountFactor; }
			set { this.amountFactor = value; }
		}

		/// <summary>
		/// Исправленные элементы сборочной карты: Ингредиент - нормализованное количество
		/// </summary>
		private Dictionary<Product, decimal> correctedAssemblyChartItems;
		/// <summary>
		/// Not initialized, so this stays null until assigned, unlike the dictionaries that are
		/// created in place elsewhere.
		/// </summary>
		public Dictionary<Product, decimal> CorrectedAssemblyChartItems
		{
			get { return this.correctedAssemblyChartItems; }
			set { this.correctedAssemblyChartItems = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected AbstractAssemblyWriteoffOutgoingItem()
		{}

		protected AbstractAssemblyWriteoffOutgoingItem(Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, AbstractInvoiceDocument invoice, Store store, string code, decimal? price, decimal priceWithoutNds, MeasureUnit priceUnit, decimal? sum, ProductSize productSize, decimal amountFactor)
			: base(id, num, product, amount, amountUnit, invoice, store, code, price, priceWithoutNds, priceUnit, sum)
		{
			this.productSize = productSize;
			this.amountFactor = amountFactor;
		}

		/// <summary>
		/// Leaves ProductSize null; only the amount factor and base values are set.
		/// </summary>
		protected AbstractAssemblyWriteoffOutgoingItem(Guid id, Product product, decimal amount, AbstractInvoiceDocument invoice, decimal priceWithoutNds, decimal amountFactor)
			: base(id, product, amount, invoice, priceWithoutNds)
		{
			this.amountFactor = amountFactor;
		}
	}
}
