/*
 * Describes a menu product as a mutable set of properties on top of Entity, which holds the Guid
 * identity, and carries it across a serialization boundary. GetObjectData writes the Id and each
 * property into SerializationInfo under a key equal to the property name. The private constructor
 * reads the Id inside its base call to hand it to Entity, then reads every other key back into its
 * property. The key lists in the two methods must stay in step, because a key that is read but
 * never written makes deserialization fail. The interfaces and value types come from the assembly
 * referenced under the IxteMexApiV10 alias.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Taxes;
using IxteMexApiV10::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview2.Data.Assortment
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Объект "Продукт"
    /// </summary>
    [Serializable]
    sealed class Product : Entity, IProduct, ISerializable, IEntity
    {
        /// <summary>
        /// Конструктор объекта
        /// </summary>
        /// <param name="id">Идентификатор объекта</param>
        public Product(Guid id) : base(id)
        {
        }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string FullName { get; set; }

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public String ForeignName { get; set; }

        /// <inheritdoc/>
        public String DescriptionForeign { get; set; }

        /// <inheritdoc/>
        public string KitchenName { get; set; }

        /// <inheritdoc />
        public FoodValue FoodValue { get; set; }

        /// <inheritdoc/>
        public decimal Price { get; set; }

        /// <inheritdoc/>
        public bool CanSetOpenPrice { get; set; }

        /// <inheritdoc/>
        public OrderItemCourse DefaultCourse { get; set; }

        /// <inheritdoc/>
        public ProductType Type { get; set; }

        /// <inheritdoc />
        public IProductCategory Category { get; set; }

        /// <inheritdoc />
        public IProductItemCategory ItemCategory { get; set; }

        /// <inheritdoc />
        public bool IsActive { get; set; }

        /// <inheritdoc />
        public int MenuIndex { get; set; }

        /// <inheritdoc />
        public string Number { get; set; }

        /// <inheritdoc />
        public TimeSpan? ExpirationTime { get; set; }

        /// <inheritdoc />
        public IProductScale Scale { get; set; }

        /// <inheritdoc />
        public ICompoundItemTemplate Template { get; set; }

        /// <inheritdoc />
        public IMeasuringUnit MeasuringUnit { get; set; }

        /// <inheritdoc />
        public RateSchedule RateSchedule { get; set; }

        /// <inheritdoc />
        public Color? BackgroundColor { get; set; }

        /// <inheritdoc />
        public string FastCode { get; set; }

        /// <inheritdoc />
        public Color? FontColor { get; set; }

        /// <inheritdoc />
        public bool HasMenuImage { get; set; }

        /// <inheritdoc />
        public bool ImmediateCookingStart { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; internal set; }

        /// <inheritdoc />
        public ITaxCategory TaxCategory { get; set; }

        /// <inheritdoc />
        public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

        /// <inheritdoc />
        public bool UseBalanceForSell { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IProductTag> ProductTags { get; internal set; }

        /// <inheritdoc />
        public string UzFiscalCode { get; set; }

        /// <inheritdoc />
        public ICookingPlaceType CookingPlaceType { get; set; }

        /// <inheritdoc />
        public TimeSpan? CookingTimeNormal { get; set; }
        
        /// <inheritdoc />
        public TimeSpan? CookingTimePeak { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IContainer> PackageContainers { get; internal set; }

        #region Сериализация и десериализация

        /// <summary>
        /// The LinkDemand restricts direct callers of GetObjectData to code granted the
        /// SerializationFormatter permission; it is checked when the calling method is linked, not
        /// on every call up the stack.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Id comes from Entity and is restored only through the base constructor call in the
            // deserializing constructor, not by assignment.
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
            // Enum values such as DefaultCourse and Type are boxed as their enum type and unboxed
            // with a direct cast on the way back.
            info.AddValue("DefaultCourse", DefaultCourse);
            info.AddValue("Type", Type);
            // Category, ItemCategory and the other interface-typed members are written as object
            // references, so the formatter serializes their runtime types as part of the same
            // graph; each one set here must be of a serializable type, and null is kept as null.
            info.AddValue("Category", Category);
            info.AddValue("ItemCategory", ItemCategory);
            info.AddValue("IsActive", IsActive);
            info.AddValue("MenuIndex", MenuIndex);
            info.AddValue("Number", Number);
            // A null ExpirationTime is stored as null and comes back as null through the TimeSpan?
            // cast; a value such as 00:30:00 is boxed as a plain TimeSpan and unboxes into
            // TimeSpan? unchanged.
            info.AddValue("ExpirationTime", ExpirationTime);
            info.AddValue("Scale", Scale);
            info.AddValue("Template", Template);
            info.AddValue("MeasuringUnit", MeasuringUnit);
            info.AddValue("RateSchedule", RateSchedule);
            // BackgroundColor and FontColor follow the same nullable rule, so a product with no
            // color set is restored with both still null.
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FastCode", FastCode);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
            info.AddValue("ImmediateCookingStart", ImmediateCookingStart);
            // The read-only lists are saved as the list objects themselves, so the concrete
            // collection behind BarcodeContainers, ProductTags or PackageContainers, and each item
            // in it, must be serializable.
            info.AddValue("BarcodeContainers", BarcodeContainers);
            info.AddValue("TaxCategory", TaxCategory);
            info.AddValue("OuterEconomicActivityNomenclatureCode", OuterEconomicActivityNomenclatureCode);
            info.AddValue("UseBalanceForSell", UseBalanceForSell);
            info.AddValue("ProductTags", ProductTags);
            info.AddValue("UzFiscalCode", UzFiscalCode);
            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("CookingTimeNormal", CookingTimeNormal);
            info.AddValue("CookingTimePeak", CookingTimePeak);
            info.AddValue("PackageContainers", PackageContainers);
        }

        /// <summary>
        /// Deserializing constructor called by the formatter through reflection, which is why it
        /// can stay private. GetValue throws SerializationException when a key is absent, so adding
        /// a property needs both an AddValue and a GetValue, and data saved before that change will
        /// not load.
        /// </summary>
        Product(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Each cast must match the type that was written; GetValue asks for the declared type,
            // and an incompatible stored value raises an exception instead of yielding a default.
            Name = (string)info.GetValue("Name", typeof(string));
            FullName = (string)info.GetValue("FullName", typeof(string));
            Description = (string)info.GetValue("Description", typeof(string));
            ForeignName = (string)info.GetValue("ForeignName", typeof(string));
            DescriptionForeign = (string)info.GetValue("DescriptionForeign", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            // Price is unboxed as decimal, so it comes back with the same value and scale it was
            // saved with, for example 149.90.
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            CanSetOpenPrice = (bool)info.GetValue("CanSetOpenPrice", typeof(bool));
            DefaultCourse = (OrderItemCourse)info.GetValue("DefaultCourse", typeof(OrderItemCourse));
            Type = (ProductType)info.GetValue("Type", typeof(ProductType));
            Category = (IProductCategory)info.GetValue("Category", typeof(IProductCategory));
            ItemCategory = (IProductItemCategory)info.GetValue("ItemCategory", typeof(IProductItemCategory));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
            Number = (string)info.GetValue("Number", typeof(string));
            ExpirationTime = (TimeSpan?)info.GetValue("ExpirationTime", typeof(TimeSpan?));
            Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            MeasuringUnit = (IMeasuringUnit)info.GetValue("MeasuringUnit", typeof(IMeasuringUnit));
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            FastCode = (string)info.GetValue("FastCode", typeof(string));
            FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
            HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
            ImmediateCookingStart = (bool)info.GetValue("ImmediateCookingStart", typeof(bool));
            // BarcodeContainers and the other lists have internal setters, so apart from this
            // constructor only code in the same assembly can assign them.
            BarcodeContainers = (IReadOnlyList<IBarcodeContainer>)info.GetValue("BarcodeContainers", typeof(IReadOnlyList<IBarcodeContainer>));
            TaxCategory = (ITaxCategory)info.GetValue("TaxCategory", typeof(ITaxCategory));
            OuterEconomicActivityNomenclatureCode = (IOuterEconomicActivityNomenclatureCode)info.GetValue("OuterEconomicActivityNomenclatureCode", typeof(IOuterEconomicActivityNomenclatureCode));
            UseBalanceForSell = (bool)info.GetValue("UseBalanceForSell", typeof(bool));
            ProductTags = (IReadOnlyList<IProductTag>)info.GetValue("ProductTags", typeof(IReadOnlyList<IProductTag>));
            UzFiscalCode = (string)info.GetValue("UzFiscalCode", typeof(string));
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            CookingTimeNormal = (TimeSpan?)info.GetValue("CookingTimeNormal", typeof(TimeSpan?));
            CookingTimePeak = (TimeSpan?)info.GetValue("CookingTimePeak", typeof(TimeSpan?));
            PackageContainers = (IReadOnlyList<IContainer>)info.GetValue("PackageContainers", typeof(IReadOnlyList<IContainer>));
        }

        #endregion

        /// <summary>
        /// Explicit IEntity.Id implementation that returns the Id held by Entity, so callers going
        /// through IEntity see the same identity that GetObjectData writes.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
