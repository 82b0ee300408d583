/*
 * Abstract base for product-stock activity events, adding a revenue group, creation time, product
 * and amount to what BrarovoEvent keeps. Subclasses pass all of these through the full
 * constructor. The two-argument constructor sets only id and date, leaving the rest null until the
 * setters assign them.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Активность по товарному запасу
	/// </summary>
	[DataClass("ProductStockEvent")]
	public abstract class ProductStockEvent : BrarovoEvent
	{
		/// <summary>
		/// Выручечная группа
		/// </summary>
		private Group brarovoGroup;
		public Group BrarovoGroup
		{
			get { return this.brarovoGroup; }
			set { this.brarovoGroup = value; }
		}

		/// <summary>
		/// Время создания
		/// </summary>
		private DateTime? dateCreated;
		/// <summary>
		/// Kept apart from the event date given to the base constructor, and nullable, so it can
		/// stay unset.
		/// </summary>
		public DateTime? DateCreated
		{
			get { return this.dateCreated; }
			set { this.dateCreated = value; }
		}

		/// <summary>
		/// Товар
		/// </summary>
		private Product product;
		public Product Product
		{
			get { return this.product; }
			set { this.product = value; }
		}

		/// <summary>
		/// Количество
		/// </summary>
		private decimal? amount;
		/// <summary>
		/// Nullable, so a missing quantity has to be handled apart from zero.
		/// </summary>
		public decimal? Amount
		{
			get { return this.amount; }
			set { this.amount = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected ProductStockEvent()
		{}

		protected ProductStockEvent(Guid id, DepartmentEntity department, DateTime date, Group brarovoGroup, DateTime? dateCreated, Product product, decimal? amount)
			: base(id, department, date)
		{
			this.brarovoGroup = brarovoGroup;
			this.dateCreated = dateCreated;
			this.product = product;
			this.amount = amount;
		}

		protected ProductStockEvent(Guid id, DateTime date) : base(id, date) {}
	}
}
