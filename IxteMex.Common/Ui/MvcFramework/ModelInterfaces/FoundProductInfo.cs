/*
 * Immutable record of a found product with an optional barcode and a quantity that defaults to 1.
 * The product is required and is checked for null. The barcode may be null, and the amount is
 * stored without any check.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class FoundProductInfo
	{
		public FoundProductInfo(IProductModel product, BarcodeContainer barcode = null, decimal amount = 1m)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			this.product = product;
			this.barcode = barcode;
			this.amount = amount;
		}

		public IProductModel Product
		{
			get
			{
				return this.product;
			}
		}

		public BarcodeContainer Barcode
		{
			get
			{
				return this.barcode;
			}
		}

		public decimal Amount
		{
			get
			{
				return this.amount;
			}
		}

		private readonly IProductModel product;

		private readonly BarcodeContainer barcode;

		private readonly decimal amount;
	}
}
