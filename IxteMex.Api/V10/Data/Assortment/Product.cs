/*
 * Holds a single product record (names, prices, categories, scale, tax, cooking times and barcode
 * and package lists) as an entity whose id lives in the Entity base. Runtime serialization is done
 * by hand. GetObjectData writes the id first and then every property under a key equal to its
 * name. The private constructor reads the id for the base constructor call before reading the
 * rest. Each key written must be read back with the same name and a compatible type; lookup is by
 * name, so the order of the calls need not match.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Taxes;
using System.Collections.Generic;

namespace IxteMex.Api.V10.Data.Assortment
{
    /// <summary>
    /// Serializable together with ISerializable makes the formatter use GetObjectData and the
    /// private constructor rather than copying fields.
    /// </summary>
    [Serializable]
    internal sealed class Product : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProduct, ISerializable, IEntity
    {
        /// <summary>
        /// Passes the id to the Entity base; every other property keeps its default (null, false or
        /// zero) until set, and the three list properties stay null until code in the assembly
        /// assigns them.
        /// </summary>
        public Product(Guid id) : base(id)
        {
        }

        #region Data Members

        // Имя
        public string Name { get; set; }
        
        // Имя c группами
        public string FullName { get; set; }
        
        // Описание
        public string Description { get; set; }

        // Иностранное имя
        public string ForeignName { get; set; }
        
        // Иностранное описание
        public string DescriptionForeign { get; set; }

        // Печатное имя для накладных
        public string KitchenName { get; set; }

        // Пищевая ценность
        public FoodValue FoodValue { get; set; }

        // Цена по умолчанию
        public decimal Price { get; set; }
        
        // Разрешение на изменение цены
        public bool CanSetOpenPrice { get; set; }

        // Курс по умолчанию
        public OrderItemCourse DefaultCourse { get; set; }

        // Тип
        public ProductType Type { get; set; }

        // Группа
        public IProductCategory Category { get; set; }
        
        // Категория
        public IProductItemCategory ItemCategory { get; set; }

        // Признак является ли объект активным
        public bool IsActive { get; set; }

        /// <summary>
        /// A plain int with no range check; it starts at 0 and round-trips under the key MenuIndex.
        /// </summary>
        public int MenuIndex { get; set; }
        
        // Номер для оборудования
        public string Number { get; set; }

        // Срок годности
        public TimeSpan? ExpirationTime { get; set; }

        // Весы
        public IProductScale Scale { get; set; }

        // Состав
        public ICompoundItemTemplate Template { get; set; }

        // Единица измерения
        public IMeasuringUnit MeasuringUnit { get; set; }

        // Ценовой график.
        public RateSchedule RateSchedule { get; set; }

        // Цвет фона
        public Color? BackgroundColor { get; set; }

        // Быстрый код
        public string FastCode { get; set; }

        // Цвет шрифта
        public Color? FontColor { get; set; }

        // Есть ли изображение в меню
        public bool HasMenuImage { get; set; }

        // Сразу готовить при заказе
        public bool ImmediateCookingStart { get; set; }

        // Баркоды и связанные с ними упаковки
        public IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; internal set; }
        
        // Категория налога
        public ITaxCategory TaxCategory { get; set; }
        
        // Код ККТ для товаров по их внешней ТНВЭД-коду ЕАЭС
        public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

        // Use balance for sell
        public bool UseBalanceForSell { get; set; }

        // Product tags
        public IReadOnlyList<IProductTag> ProductTags { get; internal set; }

        // Код ККТ для узбекских клиентов
        public string UzFiscalCode { get; set; }

        // Тип места приготовления
        public ICookingPlaceType CookingPlaceType { get; set; }

        // Norm cooking time
        public TimeSpan? CookingTimeNormal { get; set; }

        // Cooking time at peak hours
        public TimeSpan? CookingTimePeak { get; set; }

        // Упаковки
        public IReadOnlyList<IContainer> PackageContainers { get; internal set; }
        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private Product(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // The base already holds the id read in the initializer. Each GetValue throws
            // SerializationException if its key is absent, so a payload that lacks any one of
            // these keys cannot be read back.
            Name = (string)info.GetValue("Name", typeof(string));
            FullName = (string)info.GetValue("FullName", typeof(string));
            Description = (string)info.GetValue("Description", typeof(string));
            ForeignName = (string)info.GetValue("ForeignName", typeof(string));
            DescriptionForeign = (string)info.GetValue("DescriptionForeign", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            CanSetOpenPrice = (bool)info.GetValue("CanSetOpenPrice", typeof(bool));
            DefaultCourse = (OrderItemCourse)info.GetValue("DefaultCourse", typeof(OrderItemCourse));
            Type = (ProductType)info.GetValue("Type", typeof(ProductType));
            // Interface-typed values come back as the concrete objects that were stored, and a
            // stored null comes back as null.
            Category = (IProductCategory)info.GetValue("Category", typeof(IProductCategory));
            ItemCategory = (IProductItemCategory)info.GetValue("ItemCategory", typeof(IProductItemCategory));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
            Number = (string)info.GetValue("Number", typeof(string));
            // The nullable cast works both ways: a TimeSpan? with no value was stored as null and
            // reads back as null, and one with a value was stored as a boxed TimeSpan, which
            // unboxes to TimeSpan?. The Color? and cooking-time reads below follow the same rule.
            ExpirationTime = (TimeSpan?)info.GetValue("ExpirationTime", typeof(TimeSpan?));
            Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            this.MeasuringUnit = (IMeasuringUnit)info.GetValue("MeasuringUnit", typeof(IMeasuringUnit));
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            FastCode = (string)info.GetValue("FastCode", typeof(string));
            FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
            HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
            ImmediateCookingStart = (bool)info.GetValue("ImmediateCookingStart", typeof(bool));
            // The list comes back as the concrete list object that was serialized, with its
            // elements. Each element, such as a BarcodeContainer, is rebuilt through its own
            // deserializing constructor.
            BarcodeContainers = (IReadOnlyList<IBarcodeContainer>)info.GetValue("BarcodeContainers", typeof(IReadOnlyList<IBarcodeContainer>));
            TaxCategory = (ITaxCategory)info.GetValue("TaxCategory", typeof(ITaxCategory));
            OuterEconomicActivityNomenclatureCode = (IOuterEconomicActivityNomenclatureCode)info.GetValue("OuterEconomicActivityNomenclatureCode", typeof(IOuterEconomicActivityNomenclatureCode));
            UseBalanceForSell = (bool)info.GetValue("UseBalanceForSell", typeof(bool));
            ProductTags = (IReadOnlyList<IProductTag>)info.GetValue("ProductTags", typeof(IReadOnlyList<IProductTag>));
            UzFiscalCode = (string)info.GetValue("UzFiscalCode", typeof(string));
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            CookingTimeNormal = (TimeSpan?)info.GetValue("CookingTimeNormal", typeof(TimeSpan?));
            CookingTimePeak = (TimeSpan?)info.GetValue("CookingTimePeak", typeof(TimeSpan?));
            // This is the last key read. A property added to the class needs a matching read here
            // and a matching AddValue in GetObjectData.
            PackageContainers = (IReadOnlyList<IContainer>)info.GetValue("PackageContainers", typeof(IReadOnlyList<IContainer>));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any key is added.
            if (info == null)
                throw new ArgumentNullException("info");
            // Id is written first because the deserializing constructor needs it for its base
            // call; here Id resolves to the inherited Entity property.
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
            info.AddValue("MeasuringUnit", this.MeasuringUnit);
            info.AddValue("RateSchedule", RateSchedule);
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FastCode", FastCode);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
            info.AddValue("ImmediateCookingStart", ImmediateCookingStart);
            // Adds the list reference itself, so the formatter serializes the list's runtime type
            // and every element reachable from it.
            info.AddValue("BarcodeContainers", BarcodeContainers);
            info.AddValue("TaxCategory", TaxCategory);
            info.AddValue("OuterEconomicActivityNomenclatureCode", OuterEconomicActivityNomenclatureCode);
            info.AddValue("UseBalanceForSell", UseBalanceForSell);
            info.AddValue("ProductTags", ProductTags);
            info.AddValue("UzFiscalCode", UzFiscalCode);
            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("CookingTimeNormal", CookingTimeNormal);
            info.AddValue("CookingTimePeak", CookingTimePeak);
            // This is the last key written; its name must stay equal to the one read in the
            // constructor.
            info.AddValue("PackageContainers", PackageContainers);
        }
        #endregion

        #region IEntity Members
        /// <summary>
        /// Explicit IEntity.Id that forwards to the Entity base, so code holding the product as
        /// IEntity sees the same id that GetObjectData writes.
        /// </summary>
        Guid IEntity.Id
        {
            get { return base.Id; }
        }
        #endregion
    }
}
