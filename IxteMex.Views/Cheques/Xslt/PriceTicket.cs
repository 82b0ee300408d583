/*
 * Builds a price-label model for an XSLT template from a product, a quantity and an optional
 * EAN-13 barcode. The amount, the food value wrapper and the barcode text are fixed at
 * construction. Name, price, unit, description and expiration time are read from the product each
 * time they are accessed. It derives from XsltChequeBase without cash cheque info, so it carries
 * only the common cheque settings.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.Currency;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace IxteMex.Views.Cheques.Xslt
{
	/// <summary>
	/// Ценник с информацией о продукте, возможно, с баркодом.
	/// </summary>
	internal sealed class PriceTicket : XsltChequeBase, IPriceTicket
	{
		private readonly decimal amount;
		private readonly IFoodValue foodValue;
		private readonly string barcodeString;
		private readonly IProduct product;

		#region Construction

		private PriceTicket(IChequeSettings settings, IProduct product, decimal amount, BarcodeEan13 barcode) : base(settings)
		{
			this.amount = amount;
			this.product = product;
			// The product's default food value is wrapped once and the same wrapper is returned on
			// every read.
			foodValue = new FoodValue(product.DefaultFoodValue);
			// A null barcode gives a null BarcodeString, which marks a label printed without a
			// barcode.
			barcodeString = barcode == null ? null : barcode.ToString();
		}

		#endregion

		#region IPriceTicket Members

		public string ProductName
		{
			get
			{
				return product.Name;
			}
		}

		public decimal Amount
		{
			get
			{
				return amount;
			}
		}

		public decimal Price
		{
			get
			{
				return product.SalePrice;
			}
		}

		public decimal Cost
		{
			get
			{
				// For amount 1.5 and price 100 the product is 150. That result then goes through
				// the currency-specific money rounding with the flag false.
				return CurrencyHelper.CurrencySpecificMoneyRound(amount * Price, false);
			}
		}

		public string UnitName
		{
			get
			{
				// MeasuringUnit is not null-checked, so a product without a unit throws here.
				return product.MeasuringUnit.Name;
			}
		}

		public string Composition
		{
			get
			{
				return product.Description;
			}
		}

		public IFoodValue FoodValue
		{
			get
			{
				return foodValue;
			}
		}

		public bool IsExpirationPeriodSet
		{
			get
			{
				// A zero or negative expiration time counts as not set.
				return product.ExpirationTime.Ticks > 0;
			}
		}

		public TimeSpan ExpirationPeriod
		{
			get
			{
				return product.ExpirationTime;
			}
		}

		public DateTime BestBeforeTime
		{
			get
			{
				// Because MakeTime reads the clock, each read gives a new value. With a 72-hour
				// expiration this is three days after the moment of reading.
				return MakeTime + ExpirationPeriod;
			}
		}

		public DateTime MakeTime
		{
			get
			{
				// Every read returns the current time, so two reads while a template renders can
				// differ slightly.
				return DateTime.Now;
			}
		}

		public string BarcodeString
		{
			get
			{
				return barcodeString;
			}
		}

		#endregion

		#region Creation

		internal static IPriceTicket Create(ChequeCommonData data, IProduct product, decimal amount, BarcodeEan13 barcode)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			// Zero or negative quantities are rejected, so Amount and Cost on a label are always
			// positive.
			if (amount <= 0)
				throw new ArgumentOutOfRangeException(nameof(amount), amount, "amount must be positive value");

			return new PriceTicket(new ChequeSettings(data), product, amount, barcode);
		}

		#endregion
	}
}
