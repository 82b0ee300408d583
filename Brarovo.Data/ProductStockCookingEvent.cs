using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Активность по товарному запасу - варка
	/// </summary>
	[DataClass("ProductStockCookingEvent")]
	public class ProductStockCookingEvent : ProductStockEvent
	{
		/// <summary>
		/// Пользователь, варивший товар
		/// </summary>
		private User cookingUser;
		public User CookingUser
		{
			get { return this.cookingUser; }
			set { this.cookingUser = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected ProductStockCookingEvent()
		{}

		/// <summary>
		/// The cooking user is stored as given and may be null.
		/// </summary>
		public ProductStockCookingEvent(Guid id, DepartmentEntity department, DateTime date, Group brarovoGroup, DateTime? dateCreated, Product product, decimal? amount, User cookingUser)
			: base(id, department, date, brarovoGroup, dateCreated, product, amount)
		{
			this.cookingUser = cookingUser;
		}

		/// <summary>
		/// Only id and date are set; the user, product, amount and group stay null.
		/// </summary>
		public ProductStockCookingEvent(Guid id, DateTime date) : base(id, date) {}
	}
}
