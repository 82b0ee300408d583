using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Активность по товарному запасу - продажа и истечение срока годности
	/// </summary>
	[DataClass("ProductStockSoldExpiredEvent")]
	public class ProductStockSoldExpiredEvent : ProductStockEvent
	{
		/// <summary>
		/// Срок годности: Дата варки
		/// </summary>
		private DateTime? cookingDate;
		public DateTime? CookingDate
		{
			get { return this.cookingDate; }
			set { this.cookingDate = value; }
		}

		/// <summary>
		/// Срок годности: Срок годности до...
		/// </summary>
		private DateTime? expirationDate;
		public DateTime? ExpirationDate
		{
			get { return this.expirationDate; }
			set { this.expirationDate = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected ProductStockSoldExpiredEvent()
		{}

		/// <summary>
		/// Cooking and expiration dates are stored as given, with no check that expiration comes
		/// after cooking.
		/// </summary>
		public ProductStockSoldExpiredEvent(Guid id, DepartmentEntity department, DateTime date, Group brarovoGroup, DateTime? dateCreated, Product product, decimal? amount, DateTime? cookingDate, DateTime? expirationDate)
			: base(id, department, date, brarovoGroup, dateCreated, product, amount)
		{
			this.cookingDate = cookingDate;
			this.expirationDate = expirationDate;
		}

		/// <summary>
		/// Only id and date are set; both expiry dates stay null.
		/// </summary>
		public ProductStockSoldExpiredEvent(Guid id, DateTime date) : base(id, date) {}
	}
}
