/*
 * Carries the full description of a product entity: names in several forms, price settings,
 * kitchen and menu display settings, references to category, scale, template, measuring unit, tax
 * and cooking place objects, and lists of barcodes, tags and package containers. All of it passes
 * through .NET runtime serialization by hand. GetObjectData writes the Id and every property under
 * a key equal to the property name, and the private constructor reads the same keys back. Adding a
 * property therefore means adding it in both places with the same key and type. Referenced objects
 * are stored as their runtime types and must be serializable themselves.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview1.Data.Assortment {
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	internal sealed class Product : Api.Data.Entity, IProduct, ISerializable {
		/// <summary>
		/// Only the identity is set here. Every other property keeps its default (null references,
		/// zero price, false flags) until a caller assigns it.
		/// </summary>
		public Product(Guid id) : base(id) { }

		public string Name { get; set; }

		public string FullName { get; set; }

		public string Description { get; set; }

		public string ForeignName { get; set; }

		public string DescriptionForeign { get; set; }

		public string KitchenName { get; set; }

		public FoodValue FoodValue { get; set; }

		public decimal Price { get; set; }

		public bool CanSetOpenPrice { get; set; }

		public OrderItemCourse DefaultCourse { get; set; }

		public ProductType Type { get; set; }

		public IProductCategory Category { get; set; }

		public IProductItemCategory ItemCategory { get; set; }

		public bool IsActive { get; set; }

		public int MenuIndex { get; set; }

		public string Number { get; set; }

		public TimeSpan? ExpirationTime { get; set; }

		public IProductScale Scale { get; set; }

		public ICompoundItemTemplate Template { get; set; }

		public IMeasuringUnit MeasuringUnit { get; set; }

		public RateSchedule RateSchedule { get; set; }

		public Color? BackgroundColor { get; set; }

		public string FastCode { get; set; }

		public Color? FontColor { get; set; }

		public bool HasMenuImage { get; set; }

		public bool ImmediateCookingStart { get; set; }

		/// <summary>
		/// The three list properties have internal setters, so code outside the assembly can read
		/// them but not replace them. They are null until assigned, either inside the assembly or
		/// by the deserialization constructor.
		/// </summary>
		public IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; internal set; }

		public ITaxCategory TaxCategory { get; set; }

		public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

		public bool UseBalanceForSell { get; set; }

		public IReadOnlyList<IProductTag> ProductTags { get; internal set; }

		public string UzFiscalCode { get; set; }

		public ICookingPlaceType CookingPlaceType { get; set; }

		public IReadOnlyList<IContainer> PackageContainers { get; internal set; }
		#region ISerializable

		/// <summary>
		/// The Id is read inside the base call because the base constructor runs first. The body
		/// then reads each key in the form it was written. Value-type properties are unboxed
		/// directly, while reference and nullable properties accept a stored null.
		/// </summary>
		private Product(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid))) {
			Name = (string) info.GetValue("Name", typeof(string));
			FullName = (string) info.GetValue("FullName", typeof(string));
			Description = (string) info.GetValue("Description", typeof(string));
			ForeignName = (string) info.GetValue("ForeignName", typeof(string));
			DescriptionForeign = (string) info.GetValue("DescriptionForeign", typeof(string));
			KitchenName = (string) info.GetValue("KitchenName", typeof(string));
			FoodValue = (FoodValue) info.GetValue("FoodValue", typeof(FoodValue));
			Price = (decimal) info.GetValue("Price", typeof(decimal));
			CanSetOpenPrice = (bool) info.GetValue("CanSetOpenPrice", typeof(bool));
			DefaultCourse = (OrderItemCourse) info.GetValue("DefaultCourse", typeof(OrderItemCourse));
			Type = (ProductType) info.GetValue("Type", typeof(ProductType));
			Category = (IProductCategory) info.GetValue("Category", typeof(IProductCategory));
			ItemCategory = (IProductItemCategory) info.GetValue("ItemCategory", typeof(IProductItemCategory));
			IsActive = (bool) info.GetValue("IsActive", typeof(bool));
			MenuIndex = (int) info.GetValue("MenuIndex", typeof(int));
			Number = (string) info.GetValue("Number", typeof(string));
			// A nullable value is boxed as either null or the underlying TimeSpan, and the cast to
			// TimeSpan? accepts both. An unset expiration time therefore comes back as null.
			ExpirationTime = (TimeSpan?) info.GetValue("ExpirationTime", typeof(TimeSpan?));
			Scale = (IProductScale) info.GetValue("Scale", typeof(IProductScale));
			Template = (ICompoundItemTemplate) info.GetValue("Template", typeof(ICompoundItemTemplate));
			MeasuringUnit = (IMeasuringUnit) info.GetValue("MeasuringUnit", typeof(IMeasuringUnit));
			RateSchedule = (RateSchedule) info.GetValue("RateSchedule", typeof(RateSchedule));
			BackgroundColor = (Color?) info.GetValue("BackgroundColor", typeof(Color?));
			FastCode = (string) info.GetValue("FastCode", typeof(string));
			FontColor = (Color?) info.GetValue("FontColor", typeof(Color?));
			HasMenuImage = (bool) info.GetValue("HasMenuImage", typeof(bool));
			ImmediateCookingStart = (bool) info.GetValue("ImmediateCookingStart", typeof(bool));
		    // The list is restored as whatever concrete list object was written. That object must
		    // be serializable and assignable to IReadOnlyList.
		    BarcodeContainers = (IReadOnlyList<IBarcodeContainer>) info.GetValue("BarcodeContainers", typeof(IReadOnlyList<IBarcodeContainer>));
		    TaxCategory = (ITaxCategory) info.GetValue("TaxCategory", typeof(ITaxCategory));
		    OuterEconomicActivityNomenclatureCode =
		        (IOuterEconomicActivityNomenclatureCode) info.GetValue("OuterEconomicActivityNomenclatureCode", typeof(IOuterEconomicActivityNomenclatureCode));
		    UseBalanceForSell = (bool) info.GetValue("UseBalanceForSell", typeof(bool));
		    ProductTags = (IReadOnlyList<IProductTag>)info.GetValue("ProductTags", typeof(IReadOnlyList<IProductTag>));
			UzFiscalCode = (string) info.GetValue("UzFiscalCode", typeof(string));
		    CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
		    PackageContainers = (IReadOnlyList<IContainer>) info.GetValue("PackageContainers", typeof(IReadOnlyList<IContainer>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			// Keys are written in the same order the constructor reads them. SerializationInfo
			// looks values up by name, so order has no effect, but matching lists make a missing
			// or mistyped key easy to spot.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("FullName", FullName);
			info.AddValue("Description", Description);
			info.AddValue("ForeignName", ForeignName);
			info.AddValue("DescriptionForeign", DescriptionForeign);
			info.AddValue("KitchenName", KitchenName);
			info.AddValue("FoodValue", FoodValue);
			info.AddValue("Price", Price);
			info.AddValue("CanSetOpenPrice", CanSetOpenPrice);
			info.AddValue("DefaultCourse", DefaultCourse);
			info.AddValue("Type", Type);
			info.AddValue("Category", Category);
			info.AddValue("ItemCategory", ItemCategory);
			info.AddValue("IsActive", IsActive);
			info.AddValue("MenuIndex", MenuIndex);
			info.AddValue("Number", Number);
			info.AddValue("ExpirationTime", ExpirationTime);
			info.AddValue("Scale", Scale);
			info.AddValue("Template", Template);
			info.AddValue("MeasuringUnit", MeasuringUnit);
			info.AddValue("RateSchedule", RateSchedule);
			info.AddValue("BackgroundColor", BackgroundColor);
			info.AddValue("FastCode", FastCode);
			info.AddValue("FontColor", FontColor);
			info.AddValue("HasMenuImage", HasMenuImage);
			info.AddValue("ImmediateCookingStart", ImmediateCookingStart);
		    info.AddValue("BarcodeContainers", BarcodeContainers);
		    info.AddValue("TaxCategory", TaxCategory);
		    info.AddValue("OuterEconomicActivityNomenclatureCode", OuterEconomicActivityNomenclatureCode);
		    info.AddValue("UseBalanceForSell", UseBalanceForSell);
		    info.AddValue("ProductTags", ProductTags);
			info.AddValue("UzFiscalCode", UzFiscalCode);
		    info.AddValue("CookingPlaceType", CookingPlaceType);
		    info.AddValue("PackageContainers", PackageContainers);
		}

		#endregion
	}
}
