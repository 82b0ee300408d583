using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Активность по товарному запасу - списание
	/// </summary>
	[DataClass("ProductStockWriteoffEvent")]
	public class ProductStockWriteoffEvent : ProductStockEvent
	{
		/// <summary>
		/// Пользователь, который создал списание
		/// </summary>
		private User writeoffUser;
		public User WriteoffUser
		{
			get { return this.writeoffUser; }
			set { this.writeoffUser = value; }
		}

		/// <summary>
		/// Склад, со склада на который производится оприходование
		/// </summary>
		private Store storeFrom;
		public Store StoreFrom
		{
			get { return this.storeFrom; }
			set { this.storeFrom = value; }
		}

		/// <summary>
		/// Номер GL-счета
		/// </summary>
		private Account accountTo;
		public Account AccountTo
		{
			get { return this.accountTo; }
			set { this.accountTo = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected ProductStockWriteoffEvent()
		{}

		/// <summary>
		/// User, source store and account are stored as given and may be null.
		/// </summary>
		public ProductStockWriteoffEvent(Guid id, DepartmentEntity department, DateTime date, Group brarovoGroup, DateTime? dateCreated, Product product, decimal? amount, User writeoffUser, Store storeFrom, Account accountTo)
			: base(id, department, date, brarovoGroup, dateCreated, product, amount)
		{
			this.writeoffUser = writeoffUser;
			this.storeFrom = storeFrom;
			this.accountTo = accountTo;
		}

		/// <summary>
		/// Only id and date are set; the user, store and account stay null.
		/// </summary>
		public ProductStockWriteoffEvent(Guid id, DateTime date) : base(id, date) {}
	}
}
