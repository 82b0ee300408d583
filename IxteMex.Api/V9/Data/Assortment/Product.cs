/*
 * Models a menu product for the V9 API: names and descriptions, price, menu and kitchen display
 * settings, tax and fiscal codes, and references to other assortment objects such as category,
 * scale, measuring unit and containers. Identity comes from the base entity, and every other value
 * is a property. GetObjectData writes "Id" plus each property under a key equal to its name, and
 * the private constructor reads those same keys. Adding a property therefore needs a matching
 * entry in both methods, and renaming a key on one side makes reading existing payloads throw.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMexApiV9::IxteMex.Api.Data.View;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class Product : IxteMex.Api.Data.Entity, IProduct, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        /// <summary>
        /// Only the Id is set here; every other property keeps its default until assigned, so lists
        /// and references start as null.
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

        /// <summary>
        /// Nullable, so a product without an expiration time is stored as null rather than as a
        /// zero span.
        /// </summary>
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
        /// The three list properties have internal setters, so outside callers can read them but
        /// only this assembly or deserialization replaces them.
        /// </summary>
        public IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; internal set; }
        public ITaxCategory TaxCategory { get; set; }

        public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

        public bool UseBalanceForSell { get; set; }

        public IReadOnlyList<IProductTag> ProductTags { get; internal set; }

        public string UzFiscalCode { get; set; }

        public ICookingPlaceType CookingPlaceType { get; set; }

        public IReadOnlyList<IContainer> PackageContainers { get; internal set; }

        /// <summary>
        /// The formatter calls this. The Id is read in the base-constructor call, before the body
        /// runs, so the entity is created with its stored identity. The remaining reads are looked
        /// up by name, so their order does not matter.
        /// </summary>
        Product(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            FullName = (string)info.GetValue("FullName", typeof(string));
            Description = (string)info.GetValue("Description", typeof(string));
            ForeignName = (string)info.GetValue("ForeignName", typeof(string));
            DescriptionForeign = (string)info.GetValue("DescriptionForeign", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            // Value-type entries such as FoodValue, decimal, bool and int must be present in the
            // payload; a missing key makes GetValue throw instead of producing a default.
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            CanSetOpenPrice = (bool)info.GetValue("CanSetOpenPrice", typeof(bool));
            DefaultCourse = (OrderItemCourse)info.GetValue("DefaultCourse", typeof(OrderItemCourse));
            Type = (ProductType)info.GetValue("Type", typeof(ProductType));
            Category = (IProductCategory)info.GetValue("Category", typeof(IProductCategory));
            ItemCategory = (IProductItemCategory)info.GetValue("ItemCategory", typeof(IProductItemCategory));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
            Number = (string)info.GetValue("Number", typeof(string));
            // Casting to TimeSpan? accepts a stored null. A product saved with no expiration time
            // reads back as null, while one saved with two hours reads back as 02:00:00.
            ExpirationTime = (TimeSpan?)info.GetValue("ExpirationTime", typeof(TimeSpan?));
            Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            MeasuringUnit = (IMeasuringUnit)info.GetValue("MeasuringUnit", typeof(IMeasuringUnit));
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            // BackgroundColor and FontColor use Color?, so an unset colour survives the round trip
            // as null.
            BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            FastCode = (string)info.GetValue("FastCode", typeof(string));
            FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
            HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
            ImmediateCookingStart = (bool)info.GetValue("ImmediateCookingStart", typeof(bool));
            // The list comes back as whatever concrete serializable list was written, and the cast
            // only requires it to implement IReadOnlyList<IBarcodeContainer>.
            BarcodeContainers = (IReadOnlyList<IBarcodeContainer>)info.GetValue("BarcodeContainers", typeof(IReadOnlyList<IBarcodeContainer>));
            TaxCategory = (ITaxCategory)info.GetValue("TaxCategory", typeof(ITaxCategory));
            OuterEconomicActivityNomenclatureCode = (IOuterEconomicActivityNomenclatureCode)info.GetValue("OuterEconomicActivityNomenclatureCode", typeof(IOuterEconomicActivityNomenclatureCode));
            UseBalanceForSell = (bool)info.GetValue("UseBalanceForSell", typeof(bool));

            ProductTags = (IReadOnlyList<IProductTag>)info.GetValue("ProductTags", typeof(IReadOnlyList<IProductTag>));
            UzFiscalCode = (string)info.GetValue("UzFiscalCode", typeof(string));
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            PackageContainers = (IReadOnlyList<IContainer>)info.GetValue("PackageContainers", typeof(IReadOnlyList<IContainer>));

        }

        /// <summary>
        /// Under code access security, the LinkDemand requires the immediate caller to hold
        /// SerializationFormatter permission before it can call this method.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected up front with ArgumentNullException, so no partial write
            // takes place.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Id is written first only by convention; SerializationInfo is keyed by name, and the
            // constructor reads it ahead of the rest.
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
            // Each list is stored as a single object; its elements, such as BarcodeContainer and
            // Container instances, are then serialized by the formatter through their own
            // GetObjectData.
            info.AddValue("BarcodeContainers", BarcodeContainers);
            info.AddValue("TaxCategory", TaxCategory);
            info.AddValue("OuterEconomicActivityNomenclatureCode", OuterEconomicActivityNomenclatureCode);
            info.AddValue("UseBalanceForSell", UseBalanceForSell);
            info.AddValue("ProductTags", ProductTags);
            info.AddValue("UzFiscalCode", UzFiscalCode);
            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("PackageContainers", PackageContainers);
        }

        /// <summary>
        /// Forwards the V9 IEntity.Id to the inherited Id, so the same identity appears through
        /// both interfaces.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
