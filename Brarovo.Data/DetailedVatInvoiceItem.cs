using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Position with discount, surcharge and resulting dish sum.
	/// </summary>
	[DataClass(VocabTypes.DetailedVatInvoiceItem)]
	public class DetailedVatInvoiceItem : AbstractVatInvoiceItem
	{
		[HasDefaultValue]
		private decimal discountSum;
		[HasDefaultValue]
		private decimal increaseSum;
		/// <summary>
		/// No check ties DishSum to the other amounts; the summary says it includes both discount
		/// and surcharge, for example 100 less 10 discount plus 5 surcharge gives 95.
		/// </summary>
		[HasDefaultValue]
		private decimal dishSum;
		/// <summary>
		/// Decimal so fractional quantities such as weighed dishes fit.
		/// </summary>
		[HasDefaultValue]
		private decimal dishAmount;
		private string positionCode;

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected DetailedVatInvoiceItem() : base()
		{
		}

		/// <summary>Инициализирует новый экземпляр класса DetailedVatInvoiceItem</summary>
		/// <param name="id">Начальное значение свойства Entity.Id</param>
		/// <param name="taxCategory">Начальное значение свойства AbstractVatInvoiceItem.TaxCategory</param>
		/// <param name="discountSum">Начальное значение свойства DiscountSum</param>
		/// <param name="increaseSum">Начальное значение свойства IncreaseSum</param>
		/// <param name="dishSum">Начальное значение свойства DishSum</param>
		/// <param name="dishAmount">Начальное значение свойства DishAmount</param>
		public DetailedVatInvoiceItem(System.Guid id, TaxCategory taxCategory, decimal discountSum, decimal increaseSum, decimal dishSum, decimal dishAmount) : base(id, taxCategory)
		{
			// TaxCategory is set by the base constructor; this overload is the only one that fills
			// it.
			this.discountSum = discountSum;
			this.increaseSum = increaseSum;
			this.dishSum = dishSum;
			this.dishAmount = dishAmount;
		}

		/// <summary>Инициализирует новый экземпляр класса DetailedVatInvoiceItem</summary>
		/// <param name="id">Начальное значение свойства Entity.Id</param>
		/// <param name="discountSum">Начальное значение свойства DiscountSum</param>
		/// <param name="increaseSum">Начальное значение свойства IncreaseSum</param>
		/// <param name="dishSum">Начальное значение свойства DishSum</param>
		/// <param name="dishAmount">Начальное значение свойства DishAmount</param>
		public DetailedVatInvoiceItem(System.Guid id, decimal discountSum, decimal increaseSum, decimal dishSum, decimal dishAmount) : base(id)
		{
			this.discountSum = discountSum;
			this.increaseSum = increaseSum;
			this.dishSum = dishSum;
			this.dishAmount = dishAmount;
		}
		
		/// <summary>
		/// Сумма скидки по позиции.
		/// </summary>
		public decimal DiscountSum
		{
			get
			{
				return discountSum;
			}
			set
			{
				discountSum = value;
			}
		}
		
		/// <summary>
		/// Сумма доп. надбавки по позиции.
		/// </summary>
		public decimal IncreaseSum
		{
			get
			{
				return increaseSum;
			}
			set
			{
				increaseSum = value;
			}
		}
		
		/// <summary>
		/// Сумма со скидкой и доп. надбавкой.
		/// </summary>
		public decimal DishSum
		{
			get
			{
				return dishSum;
			}
			set
			{
				dishSum = value;
			}
		}
		
		public decimal DishAmount
		{
			get
			{
				return dishAmount;
			}
			set
			{
				dishAmount = value;
			}
		}
		
		/// <summary>
		/// Позиция в меню
		/// </summary>
		public string PositionCode
		{
			get
			{
				return positionCode;
			}
			set
			{
				positionCode = value;
			}
		}
	}
}
