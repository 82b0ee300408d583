/*
 * Read-only contract of a product as a node of the product tree. It covers the category, cooking
 * place, modifiers, tax, prices, barcodes and containers, sizes, food values, scale and tags.
 * Size-dependent data comes through methods: TryGetFoodValue and GetFoodValue take an IProductSize
 * and an optional coerceProductSize flag, and GetAvailableProductSizes returns the sizes.
 * Collections are typed as read-only interfaces, so callers cannot change them through this
 * contract.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProduct : IProductTreeEntity
	{
		IProductCategory Category { get; }

		string CategoryName { get; }

		string FastCode { get; }

		ICookingPlaceType CookingPlaceType { get; }

		bool CookWithMainDish { get; }

		IReadOnlyCollection<IRestaurantSection> ExcludedSections { get; }

		bool IsIncludedInMenuDefault { get; }

		IReadOnlyCollection<ISimpleChoiceBinding> SimpleModifiers { get; }

		IReadOnlyCollection<IGroupChoiceBinding> GroupModifiers { get; }

		IReadOnlyCollection<IModifierSchemaAddition> ModifierSchemaAdditions { get; }

		ITaxCategory TaxCategory { get; }

		decimal SalePrice { get; }

		bool CanSetOpenPrice { get; }

		/// <summary>
		/// Nullable, so a product may have no default course.
		/// </summary>
		int? DefaultCourse { get; }

		IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; }

		string UzFiscalCode { get; }

		bool CanChangeCookedDishAmount { get; }

		ProductType Type { get; }

		IProductItemCategory ItemCategory { get; }

		ProductTransferType TransferType { get; }

		bool PrechequePrintable { get; }

		bool ChequePrintable { get; }

		bool IsTimePayProduct { get; }

		bool UseBalanceForSell { get; }

		bool UseBalanceForInventory { get; }

		/// <summary>
		/// Each barcode string is paired with the IContainer it belongs to. This is an indexed
		/// IReadOnlyList, so order is kept, unlike the IReadOnlyCollection members here.
		/// </summary>
		IReadOnlyList<Pair<string, IContainer>> Barcodes { get; }

		IContainer MeasuringUnitContainer { get; }

		IReadOnlyCollection<IContainer> Containers { get; }

		string DefaultBarcode { get; }

		bool IsFlyerProgram { get; }

		bool IsService { get; }

		IAccountingCategory AccountingCategory { get; }

		IMeasuringUnit MeasuringUnit { get; }

		TimeSpan ExpirationTime { get; }

		bool IsValidForBarcode { get; }

		FoodValue DefaultFoodValue { get; }

		FoodValue TryGetFoodValue(IProductSize size, bool coerceProductSize = false);

		FoodValue GetFoodValue(IProductSize size, bool coerceProductSize = false);

		IReadOnlyCollection<IProductSize> GetAvailableProductSizes();

		decimal UnitWeight { get; }

		bool IsCalculatedUnitWeight { get; }

		string Description { get; }

		RateSchedule RateSchedule { get; }

		bool PrintOnAdd { get; }

		string FullName { get; }

		string FullNameEnglish { get; }

		string DescriptionEnglish { get; }

		string KitchenName { get; }

		bool AmountIndependentOfParentAmount { get; }

		CookingTimeStandard CookingTime { get; }

		bool IsForPurchase { get; }
		
		IUser InvoiceSupplier { get; }

		bool ContainsRequiredModifier { get; }

		IProductScale Scale { get; }

		IModifierSchema ModifierSchema { get; }

		IReadOnlyCollection<IProductSize> DisabledSizes { get; }

		/// <summary>
		/// Gives each IProductSize an ordered list of ProductSizeFactor values; DisabledSizes is
		/// exposed separately.
		/// </summary>
		IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> SizeFactors { get; }

		IReadOnlyCollection<IProductTag> ProductTags { get; }

		/// <summary>
		/// The new modifier hides the inherited ConvertTo and returns Brarovo.Data.Product.
		/// </summary>
		new Brarovo.Data.Product ConvertTo();
	}
}
