/*
 * Represents a sellable menu product as an Id-keyed entity carrying names, nutrition values,
 * price, menu layout, kitchen, tax and tagging data, and moves it through ISerializable.
 * GetObjectData writes every property plus the base Id under a key equal to the property name. The
 * private constructor reads the same keys back and casts each boxed value to the property type.
 * Related assortment objects such as Category, Scale, Template, TaxCategory and the barcode and
 * tag lists are stored as object references, so their own serialization runs as part of the
 * product's. Any property added to the class needs a matching AddValue and GetValue pair.
 */
extern alias IxteMexApiV8;
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Taxes;

#endregion

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class Product : Api.Data.Entity, IProduct, ISerializable
    {
        /// <summary>
        /// Only sets the Id; every reference property, including the two lists marked NotNull,
        /// stays null until it is assigned.
        /// </summary>
        public Product(Guid id) : base(id) {}

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Name { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string FullName { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Description { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string ForeignName { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string DescriptionForeign { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string KitchenName { get; set; }

        /// <summary>
        /// The four food values are plain decimals with no range check here, and serialization
        /// copies them exactly as set.
        /// </summary>
        public decimal FoodValueFat { get; set; }

        public decimal FoodValueProtein { get; set; }

        public decimal FoodValueCarbohydrate { get; set; }

        public decimal FoodValueCaloricity { get; set; }

        /// <summary>
        /// Price is stored in serialization as a boxed decimal, so it keeps its exact value and
        /// scale on round-trip.
        /// </summary>
        public decimal Price { get; set; }

        public bool CanSetOpenPrice { get; set; }

        public OrderItemCourse DefaultCourse { get; set; }

        public ProductType Type { get; set; }

        /// <summary>
        /// Category and ItemCategory are marked CanBeNull and are serialized as references, so a
        /// null category round-trips as null.
        /// </summary>
        [CanBeNull]
        public IProductCategory Category { get; set; }
        
        [CanBeNull]
        public IProductItemCategory ItemCategory { get; set; }

		public bool IsActive { get; set; }

        public int MenuIndex { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Number { get; set; }

        /// <summary>
        /// Null here means no value; the nullable round-trips as null through the ExpirationTime
        /// key.
        /// </summary>
        public TimeSpan? ExpirationTime { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public IProductScale Scale { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public ICompoundItemTemplate Template { get; set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string MeasuringUnitName { get; set; }		
        
        public RateSchedule RateSchedule { get; set; }

		/// <summary>
		/// A null color round-trips as null, and a set System.Drawing.Color is stored as a boxed
		/// value under its key.
		/// </summary>
		public Color? BackgroundColor { get; set; }

		[CanBeNull, ValidateObject(ValidateNullProperty = true)]
		public string FastCode { get; set; }
		
		public Color? FontColor { get; set; }

        public bool HasMenuImage { get; set; }

        public bool ImmediateCookingStart { get; set; }
        
        /// <summary>
        /// The setter is internal, so only code in this assembly, including the deserialization
        /// constructor, can replace the list; other callers see it read-only through IReadOnlyList.
        /// </summary>
        [NotNull, ValidateObject]
        public IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; internal set; }		
        
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public ITaxCategory TaxCategory { get; set; }

        [CanBeNull, ValidateObject]
		public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

		public bool UseBalanceForSell { get; set; }

        /// <summary>
        /// The same internal-setter rule as BarcodeContainers applies: other assemblies can read
        /// the tags but cannot swap the list.
        /// </summary>
        [NotNull, ValidateObject]
        public IReadOnlyList<IProductTag> ProductTags { get; internal set; }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public ICookingPlaceType CookingPlaceType { get; set; }

        /// <summary>
        /// Pulls Id first so the base entity is built with it, then reads each property by key.
        /// SerializationInfo.GetValue throws if a key is absent, so a stream written without any
        /// one of these keys cannot be loaded.
        /// </summary>
        private Product(SerializationInfo info, StreamingContext context) : base ((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            FullName = (string) info.GetValue("FullName", typeof (string));
            Description = (string) info.GetValue("Description", typeof (string));
            ForeignName = (string) info.GetValue("ForeignName", typeof (string));
            DescriptionForeign = (string) info.GetValue("DescriptionForeign", typeof (string));
            KitchenName = (string) info.GetValue("KitchenName", typeof (string));
            FoodValueFat = (decimal) info.GetValue("FoodValueFat", typeof (decimal));
            FoodValueProtein = (decimal) info.GetValue("FoodValueProtein", typeof (decimal));
            FoodValueCarbohydrate = (decimal) info.GetValue("FoodValueCarbohydrate", typeof (decimal));
            FoodValueCaloricity = (decimal) info.GetValue("FoodValueCaloricity", typeof (decimal));
            Price = (decimal) info.GetValue("Price", typeof (decimal));
            CanSetOpenPrice = (bool) info.GetValue("CanSetOpenPrice", typeof (bool));
            // GetValue converts the stored value to the requested type, so each cast here is an
            // unboxing or reference cast that matches the key's declared type.
            DefaultCourse = (OrderItemCourse) info.GetValue("DefaultCourse", typeof (OrderItemCourse));
            Type = (ProductType) info.GetValue("Type", typeof (ProductType));
            Category = (IProductCategory) info.GetValue("Category", typeof (IProductCategory));
            ItemCategory = (IProductItemCategory) info.GetValue("ItemCategory", typeof (IProductItemCategory));
            IsActive = (bool) info.GetValue("IsActive", typeof (bool));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
            Number = (string) info.GetValue("Number", typeof (string));
            // Nullable targets such as TimeSpan? and Color? accept a stored null, so these casts
            // succeed whether or not a value was set.
            ExpirationTime = (TimeSpan?) info.GetValue("ExpirationTime", typeof (TimeSpan?));
            Scale = (IProductScale) info.GetValue("Scale", typeof (IProductScale));
            Template = (ICompoundItemTemplate) info.GetValue("Template", typeof (ICompoundItemTemplate));
            MeasuringUnitName = (string) info.GetValue("MeasuringUnitName", typeof (string));
            RateSchedule = (RateSchedule) info.GetValue("RateSchedule", typeof (RateSchedule));
            BackgroundColor = (Color?) info.GetValue("BackgroundColor", typeof (Color?));
            FastCode = (string) info.GetValue("FastCode", typeof (string));
            FontColor = (Color?) info.GetValue("FontColor", typeof (Color?));
            HasMenuImage = (bool) info.GetValue("HasMenuImage", typeof (bool));
            ImmediateCookingStart = (bool) info.GetValue("ImmediateCookingStart", typeof(bool));
            // The list comes back as whatever concrete collection was serialized and is only
            // viewed through IReadOnlyList; the cast needs that object to implement the interface.
            BarcodeContainers = (IReadOnlyList<IBarcodeContainer>) info.GetValue("BarcodeContainers", typeof(IReadOnlyList<IBarcodeContainer>));
            TaxCategory = (ITaxCategory) info.GetValue("TaxCategory", typeof (ITaxCategory));
            OuterEconomicActivityNomenclatureCode = (IOuterEconomicActivityNomenclatureCode) info.GetValue("OuterEconomicActivityNomenclatureCode", typeof (IOuterEconomicActivityNomenclatureCode));
            UseBalanceForSell = (bool) info.GetValue("UseBalanceForSell", typeof (bool));
            ProductTags = (IReadOnlyList<IProductTag>) info.GetValue("ProductTags", typeof (IReadOnlyList<IProductTag>));
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
        }

        /// <summary>
        /// The LinkDemand restricts direct callers to code granted the SerializationFormatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info up front, before any key is written.
            if (info == null)                throw new ArgumentNullException("info");
            // Id goes in first, under the same key the constructor reads for the base call.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("FullName", FullName);
            info.AddValue("Description", Description);
            info.AddValue("ForeignName", ForeignName);
            info.AddValue("DescriptionForeign", DescriptionForeign);
            info.AddValue("KitchenName", KitchenName);
            info.AddValue("FoodValueFat", FoodValueFat);
            info.AddValue("FoodValueProtein", FoodValueProtein);
            info.AddValue("FoodValueCarbohydrate", FoodValueCarbohydrate);
            info.AddValue("FoodValueCaloricity", FoodValueCaloricity);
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
            info.AddValue("MeasuringUnitName", MeasuringUnitName);
            info.AddValue("RateSchedule", RateSchedule);
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FastCode", FastCode);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
            info.AddValue("ImmediateCookingStart", ImmediateCookingStart);
            // Stores the list reference itself, so the serialized form holds whatever collection
            // type the property points to, along with each element's own serialized data.
            info.AddValue("BarcodeContainers", BarcodeContainers);
            info.AddValue("TaxCategory", TaxCategory);
            info.AddValue("OuterEconomicActivityNomenclatureCode", OuterEconomicActivityNomenclatureCode);
            info.AddValue("UseBalanceForSell", UseBalanceForSell);
            info.AddValue("ProductTags", ProductTags);
            info.AddValue("CookingPlaceType", CookingPlaceType);
        }
    }
}
