/*
 * Abstract base for one sold line of an order, holding the order id and number, the product,
 * price, amount, sum, discount sum, store, comment and parent id. Subclasses pass these values to
 * the protected constructors. The full constructor copies every value except comment and parentId,
 * and the id-only one leaves all of them unset. All fields stay mutable through their properties.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("SaleItem")]
	public abstract class SaleItem : Entity
	{
		private Guid? orderId;
		private int orderNum;
		private Product dishInfo;
		private decimal? dishPrice;
		private decimal? dishAmount;
		private decimal? dishSum;
		private decimal? dishDiscountSum;
		private Store store;
		private string comment;
		/// <summary>
		/// Set only through ParentId; no constructor assigns it.
		/// </summary>
		private Guid? parentId;

		protected SaleItem()
		{
		}

		/// <summary>
		/// Copies the arguments as given; dishSum is not computed from dishPrice and dishAmount, so
		/// the caller is responsible for keeping them consistent.
		/// </summary>
		protected SaleItem(Guid id, Guid? orderId, int orderNum, Product dishInfo, decimal? dishPrice, decimal? dishAmount, decimal? dishSum, decimal? dishDiscountSum, Store store) : base(id)
		{
			this.orderId = orderId;
			this.orderNum = orderNum;
			this.dishInfo = dishInfo;
			this.dishPrice = dishPrice;
			this.dishAmount = dishAmount;
			this.dishSum = dishSum;
			this.dishDiscountSum = dishDiscountSum;
			this.store = store;
		}

		protected SaleItem(Guid id) : base(id)
		{
		}

		public Guid? OrderId
		{
			get { return orderId; }
			set { orderId = value; }
		}

		public int OrderNum
		{
			get { return orderNum; }
			set { orderNum = value; }
		}

		public Product DishInfo
		{
			get { return dishInfo; }
			set { dishInfo = value; }
		}

		public decimal? DishPrice
		{
			get { return dishPrice; }
			set { dishPrice = value; }
		}

		public decimal? DishAmount
		{
			get { return dishAmount; }
			set { dishAmount = value; }
		}

		public decimal? DishSum
		{
			get { return dishSum; }
			set { dishSum = value; }
		}

		public decimal? DishDiscountSum
		{
			get { return dishDiscountSum; }
			set { dishDiscountSum = value; }
		}

		public Store Store
		{
			get { return store; }
			set { store = value; }
		}

		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public Guid? ParentId
		{
			get { return parentId; }
			set { parentId = value; }
		}
	}
}
