using System;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.ProductStocks
{
	/// <summary>
	/// Immutable value type; default(ReturnedProductInfo) still carries a null Product despite the
	/// constructor check.
	/// </summary>
	internal struct ReturnedProductInfo
	{
		private readonly Guid id;
		private readonly IProduct product;
		private readonly decimal amount;
		private readonly DateTime printTime;

		/// <summary>
		/// Return id, product, amount, print time
		/// </summary>
		public ReturnedProductInfo(Guid id, IProduct product, decimal amount, DateTime printTime)
		{
			// Only Product is validated; an empty id or a zero or negative amount is accepted as
			// is.
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			this.id = id;
			this.product = product;
			this.amount = amount;
			this.printTime = printTime;
		}

		/// <summary>
		/// Return id
		/// </summary>
		public Guid Id
		{
			get { return id; }
		}

		/// <summary>
		/// Product
		/// </summary>
		public IProduct Product
		{
			get { return product; }
		}

		/// <summary>
		/// Amount
		/// </summary>
		public decimal Amount
		{
			get { return amount; }
		}

		/// <summary>
		/// Print time
		/// </summary>
		public DateTime PrintTime
		{
			get { return printTime; }
		}
	}
}
