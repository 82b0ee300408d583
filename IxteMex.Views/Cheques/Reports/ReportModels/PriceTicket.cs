/*
 * Builds the data for a product price ticket. The constructor asks the service factory's price
 * list for the product's price and tax category, reads the allergen names and codes, and copies
 * the product's fields into one PriceTicketData. Optional parts such as category, cooking place,
 * supplier, scale, tax category or barcode become empty strings, false or zero when they are
 * missing.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Views.Cheques.Helper;
using IxteMex.Views.Cheques.Reports.DataModels;
using JetBrains.Annotations;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
	[CLSCompliant(false)]
	internal class PriceTicket
	{
		/// <summary>
		/// Set once in the constructor and never changed after.
		/// </summary>
		public PriceTicketData TicketData { get; }

		/// <summary>
		/// barcodeInfo may be null or may hold a null barcode. Either case gives an empty barcode
		/// string and isFastCode false. amount is passed through unchanged.
		/// </summary>
		public PriceTicket([NotNull] IProduct product, decimal amount, (IBarcode barcode, bool isFastCode)? barcodeInfo)
		{
			// Price and tax category are looked up for the product alone, with no size, price
			// category, pricing time, order type or taxation system given.
			var price = ServiceFactory.Instance.PriceList.GetPrice(product, productSize: null, priceCategory: null,
				pricingTime: null);
			// taxCategory may be null; then the ticket gets VAT 0 and an empty tax name.
			var taxCategory = ServiceFactory.Instance.PriceList.GetTaxCategory(product, productSize: null, orderType: null,
				taxationSystem: null);
			string allergenNamesString = product.GetAllergenNamesString();
			string allergenCodesString = product.GetAllergenCodesString();
			// The GS1 mark character is removed from the barcode string before it is stored. Time
			// values are stored as a DateTime built from their ticks. Each cooking time takes the
			// product's own value, then its cooking place type's, and with neither it uses 0
			// ticks, which is DateTime.MinValue. Only the first barcode key of the measuring unit
			// container is kept, or empty if there is none.
			TicketData = new PriceTicketData(amount,
											 barcodeInfo?.barcode?.BarcodeString.Replace(((char)BarcodeConstants.Gs1Mark).ToString(), string.Empty) ?? "",
											 barcodeInfo?.isFastCode ?? false,

											 product.Name,
											 product.CategoryName,
											 product.Category?.Name ?? "",
											 product.FastCode,
											 product.CookingPlaceType?.Name ?? "",
											 product.CookingPlaceType?.Committent?.Card ?? "",
											 product.CookingPlaceType?.Committent?.Name ?? "",
											 product.CookingPlaceType?.Committent?.MainRole.Name ?? "",
											 product.CookWithMainDish,
											 product.IsIncludedInMenuDefault,
											 taxCategory?.VatPercent ?? 0.0m,
											 taxCategory?.Name ?? "",
											 price,
											 product.CanSetOpenPrice,
											 product.CanChangeCookedDishAmount,
											 product.Type._Value,
											 product.PrechequePrintable,
											 product.ChequePrintable,
											 product.IsTimePayProduct,
											 product.UseBalanceForSell,
											 product.UseBalanceForInventory,
											 product.MeasuringUnitContainer.Name,
											 product.MeasuringUnitContainer.Weight,
											 product.MeasuringUnitContainer.Gross,
											 product.MeasuringUnitContainer.Amount,
											 product.MeasuringUnitContainer.IsDefault,
											 product.MeasuringUnitContainer.IsImplicit,
											 product.MeasuringUnitContainer.Barcodes.Keys.FirstOrDefault() ?? "",
											 product.IsFlyerProgram,
											 product.IsService,
											 product.MeasuringUnit.Name,
											 product.MeasuringUnit.FullName,
											 product.MeasuringUnit.Code,
											 ((int)product.MeasuringUnit.Kind),
											 new DateTime(ticks: product.ExpirationTime.Ticks),
											 product.IsValidForBarcode,
											 product.DefaultFoodValue.GetFat(),
											 product.DefaultFoodValue.GetProtein(),
											 product.DefaultFoodValue.GetCarbohydrate(),
											 product.DefaultFoodValue.Caloricity,
											 product.UnitWeight,
											 product.IsCalculatedUnitWeight,
											 product.Description,
											 product.PrintOnAdd,
											 product.FullName,
											 product.FullNameEnglish,
											 product.DescriptionEnglish,
											 product.KitchenName,
											 product.AmountIndependentOfParentAmount,
											 new DateTime(ticks: product.CookingTime?.Normal.Ticks ?? product.CookingPlaceType?.CookingTime?.Normal.Ticks ?? 0),
											 new DateTime(ticks: product.CookingTime?.Peak.Ticks ?? product.CookingPlaceType?.CookingTime?.Peak.Ticks ?? 0),
											 product.IsForPurchase,
											 product.InvoiceSupplier?.Name ?? "",
											 product.InvoiceSupplier?.LegalAddress ?? "",
											 product.InvoiceSupplier?.TaxpayerIdNumber ?? "",
											 product.InvoiceSupplier?.Company ?? "",
											 product.InvoiceSupplier?.CellPhone ?? "",
											 product.ContainsRequiredModifier,
											 product.Scale?.Name ?? "",
											 allergenNamesString,
											 allergenCodesString,
											 ReportsHelper.GetNutritionsInString(product.DefaultFoodValue));
		}
	}
}
