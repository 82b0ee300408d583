extern alias IxteMexApiV6;
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Assortment
{
    /// <summary>
    /// Menu item as handed to plugins. It references category, scale, template and barcodes, which
    /// are serialized with it as part of the same object graph.
    /// </summary>
    [Serializable]
    internal sealed class Product : Entity, IProduct, ISerializable, IEntity
    {
        public Product(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string FullName { get; set; }

        public string Description { get; set; }

        public string ForeignName { get; set; }

        public string DescriptionForeign { get; set; }

        public string KitchenName { get; set; }

        public decimal FoodValueFat { get; set; }

        public decimal FoodValueProtein { get; set; }

        public decimal FoodValueCarbohydrate { get; set; }

        public decimal FoodValueCaloricity { get; set; }

        public decimal Price { get; set; }

        public bool CanSetOpenPrice { get; set; }

        public OrderItemCourse DefaultCourse { get; set; }
        
        public ProductType Type { get; set; }

        public IProductCategory Category { get; set; }

        public bool IsActive { get; set; }

        public int MenuIndex { get; set; }

        public string Number { get; set; }

        public TimeSpan? ExpirationTime { get; set; }

        public IProductScale Scale { get; set; }

        public ICompoundItemTemplate Template { get; set; }

        public decimal? TaxPercent { get; set; }

        public string MeasuringUnitName { get; set; }

        public RateSchedule RateSchedule { get; set; }

        public Color? BackgroundColor { get; set; }

        public string FastCode { get; set; }

        public Color? FontColor { get; set; }

        public bool HasMenuImage { get; set; }
        
        public bool ImmediateCookingStart { get; set; }


        /// <summary>
        /// Deserialization constructor. A key missing from the stream throws, so adding a property
        /// here without also writing it in GetObjectData breaks every read.
        /// </summary>
        private Product(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            FullName = (string)info.GetValue("FullName", typeof(string));
            Description = (string)info.GetValue("Description", typeof(string));
            ForeignName = (string)info.GetValue("ForeignName", typeof(string));
            DescriptionForeign = (string)info.GetValue("DescriptionForeign", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            FoodValueFat = (decimal)info.GetValue("FoodValueFat", typeof(decimal));
            FoodValueProtein = (decimal)info.GetValue("FoodValueProtein", typeof(decimal));
            FoodValueCarbohydrate = (decimal)info.GetValue("FoodValueCarbohydrate", typeof(decimal));
            FoodValueCaloricity = (decimal)info.GetValue("FoodValueCaloricity", typeof(decimal));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            CanSetOpenPrice = (bool)info.GetValue("CanSetOpenPrice", typeof(bool));
            // Enum fields (DefaultCourse, Type, RateSchedule) are stored by type, so changing
            // those types changes the wire format.
            DefaultCourse = (OrderItemCourse)info.GetValue("DefaultCourse", typeof(OrderItemCourse));
            Type = (ProductType)info.GetValue("Type", typeof(ProductType));
            Category = (IProductCategory)info.GetValue("Category", typeof(IProductCategory));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
            Number = (string)info.GetValue("Number", typeof(string));
            ExpirationTime = (TimeSpan?)info.GetValue("ExpirationTime", typeof(TimeSpan?));
            Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
            // Template can itself hold a Scale; shared references stay shared because the
            // formatter tracks object identity.
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            // A null TaxPercent stays distinct from zero after the round trip.
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            MeasuringUnitName = (string)info.GetValue("MeasuringUnitName", typeof(string));
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            // Color? relies on System.Drawing.Color being serializable; null means no custom
            // color.
            BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            FastCode = (string)info.GetValue("FastCode", typeof(string));
            FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
            HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
            ImmediateCookingStart = (bool) info.GetValue("ImmediateCookingStart", typeof(bool));
            // The list is cast to the interface, so whatever concrete list was written must
            // deserialize to a type that implements it.
        }

        /// <summary>
        /// Write order is irrelevant; only key names matter.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id",Id);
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
            info.AddValue("IsActive", IsActive);
            info.AddValue("MenuIndex", MenuIndex);
            info.AddValue("Number", Number); 
            info.AddValue("ExpirationTime", ExpirationTime);
            info.AddValue("Scale", Scale);
            info.AddValue("Template", Template);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("MeasuringUnitName", MeasuringUnitName);
            info.AddValue("RateSchedule", RateSchedule);
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FastCode", FastCode);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
            info.AddValue("ImmediateCookingStart", ImmediateCookingStart);
        }

        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
