using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Абстрактная связь блюда с его составом - ТТК или QA
	/// </summary>
	[DataClass("AbstractProductChart")]
	public abstract class AbstractProductChart : AbstractKeyedTimeTableItem
	{
		/// <summary>
		/// Продукт
		/// </summary>
		[NotNullField]
		private Product product;
		public Product Product
		{
			get { return this.product; }
			set
			{
				// Setting null throws, but the constructors assign the field directly and can
				// still leave it null.
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				this.product = value;
			}
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractProductChart()
		{}
		
		protected AbstractProductChart(Guid id, DateTime? dateFrom, DateTime? dateTo, Product product) : base(id, dateFrom, dateTo)
		{
			// Written straight to the field, so the null check in the Product setter is not
			// applied here.
			this.product = product;
		}
		
		protected AbstractProductChart(Guid id, Product product) : base(id)
		{
			this.product = product;
		}
	}
}
