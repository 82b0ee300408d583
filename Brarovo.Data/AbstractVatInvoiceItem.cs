using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	[DataClass(VocabTypes.AbstractVatInvoiceItem)]
	public abstract class AbstractVatInvoiceItem : Entity
	{
		/// <summary>
		/// Default zero; line numbers are not assigned or checked for duplicates here, so ordering
		/// of Items is up to the caller.
		/// </summary>
		[HasDefaultValue]
		private int num;
		private string description;
		[HasDefaultValue]
		private decimal sum;
		[HasDefaultValue]
		private decimal vatPercent;
		/// <summary>
		/// May be null when the item is built with the id-only constructor.
		/// </summary>
		private TaxCategory taxCategory;
		[HasDefaultValue]
		private decimal sumWithVat;
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected AbstractVatInvoiceItem() : base()
		{
		}

		/// <summary>Инициализирует новый экземпляр класса AbstractVatInvoiceItem</summary>
		/// <param name="id">Начальное значение свойства Entity.Id</param>
		/// <param name="taxCategory">Начальное значение свойства TaxCategory</param>
		protected AbstractVatInvoiceItem(System.Guid id, TaxCategory taxCategory) : base(id)
		{
			this.taxCategory = taxCategory;
		}

		/// <summary>Инициализирует новый экземпляр класса AbstractVatInvoiceItem</summary>
		/// <param name="id">Начальное значение свойства Entity.Id</param>
		protected AbstractVatInvoiceItem(System.Guid id) : base(id)
		{
		}

		public int Num
		{
			get
			{
				return num;
			}
			set
			{
				num = value;
			}
		}
		
		/// <summary>
		/// Наименование позиции.
		/// </summary>
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}
		
		/// <summary>
		/// Сумма по позиции.
		/// </summary>
		public decimal Sum
		{
			get
			{
				return sum;
			}
			set
			{
				sum = value;
			}
		}
		
		/// <summary>
		/// Процент НДС по позиции.
		/// </summary>
		public decimal VatPercent
		{
			get
			{
				return vatPercent;
			}
			set
			{
				vatPercent = value;
			}
		}
		
		/// <summary>
		/// Аналитики позиции.
		/// </summary>
		public TaxCategory TaxCategory
		{
			get
			{
				return taxCategory;
			}
			set
			{
				taxCategory = value;
			}
		}
		
		/// <summary>
		/// Сумма, включая НДС, по позиции.
		/// </summary>
		public decimal SumWithVat
		{
			get
			{
				return sumWithVat;
			}
			set
			{
				sumWithVat = value;
			}
		}
	}
}
