/*
 * Holds the state of one product line in an order: the product and its custom name, prices, taxes,
 * identifier codes, modifier lists, a FoodValue, and the cooking, serving, guest and status fields
 * shared with the compound item. It is created with an identifier and then filled through settable
 * properties. Its collection properties can be replaced only from inside this assembly.
 * GetObjectData stores each property under a string key and the private constructor reads those
 * keys back, so a new property must be added to both methods with the same key and type.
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
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Unlike the compound item, it carries its own price and tax figures and a single set of
    /// modifier lists. Its cooking, course, guest and status members match those of
    /// OrderCompoundItem.
    /// </summary>
    [Serializable]
    internal sealed class OrderProductItem : Entity, IOrderProductItem, IOrderCookingItem, IOrderRootItem, ISerializable, IEntity, IOrderRootItemStub, IOrderCookingItemStub, IOrderProductItemStub
    {
        /// <summary>
        /// Leaves every other member at its default: null references and strings, zero decimals,
        /// false flags, and null for the nullable prices, taxes and times.
        /// </summary>
        public OrderProductItem(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Invoked by the formatter. The base constructor receives the Id before any property is
        /// set. Every following key must have been written by GetObjectData, or SerializationInfo
        /// throws.
        /// </summary>
        private OrderProductItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            // OpenPrice, TaxPercent and VatSum are nullable, so a null written on serialization
            // reads back as null rather than zero. Price, Cost and ResultSum are plain decimals
            // and always carry a number.
            OpenPrice = (decimal?)info.GetValue("OpenPrice", typeof(decimal?));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            CommodityMark = (string)info.GetValue("CommodityMark", typeof(string));
            // Codes is a list of lists and is restored in one piece, as the object graph the
            // formatter wrote. No per-entry conversion happens here.
            Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            AssignedModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("AssignedModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
            CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            Comment = (IOrderCookingItemComment)info.GetValue("Comment", typeof(IOrderCookingItemComment));
            Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
            Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
            PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
            Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        #region IOrderProductItem Members

        public IProduct Product { get; set; }
        public string ProductCustomName { get; set; }
        public decimal Price { get; set; }
        public decimal Cost { get; set; }
        public decimal? OpenPrice { get; set; }
        public bool IsPricePredefined { get; set; }
        public string CommodityMark { get; set; }

        /// <summary>
        /// Codes is grouped as a list of lists of identifier codes. The internal setter means only
        /// code in this assembly can swap the outer list.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }

        public decimal ResultSum { get; set; }
        public decimal? TaxPercent { get; set; }
        public decimal? VatSum { get; set; }
        /// <summary>
        /// The element type is spelled with the extern alias, so it resolves to ILocalTaxInfo from
        /// the aliased assembly. That is the same type the constructor casts the LocalTaxes entry
        /// to.
        /// </summary>
        public IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.ILocalTaxInfo> LocalTaxes { get; internal set; }
        /// <summary>
        /// These three modifier lists, like Codes and LocalTaxes, are read-only to code outside
        /// this assembly.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; internal set; }
        public System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; internal set; }
        public System.Collections.Generic.IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; internal set; }
        public FoodValue FoodValue { get; set; }
        public decimal Amount { get; set; }
        public DateTime? CookingStartTime { get; set; }
        public DateTime? CookingFinishTime { get; set; }
        public TimeSpan? CookingTime { get; set; }
        public DateTime? ServeTime { get; set; }
        public IOrderCookingItemComment Comment { get; set; }
        public OrderItemCourse Course { get; set; }
        public IProductSize Size { get; set; }
        public IRestaurantSection Kitchen { get; set; }
        public IOrderGuestItem Guest { get; set; }
        public DateTime? PrintTime { get; set; }
        public OrderItemStatus Status { get; set; }
        public bool Deleted { get; set; }
        public IDeletionMethod DeletionMethod { get; set; }
        public IUser Waiter { get; set; }

        #endregion

        #region Serialization

        /// <summary>
        /// LinkDemand is checked against the immediate caller at link time. It requires the
        /// serialization-formatter permission where code access security applies.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is reported as an ArgumentNullException naming the parameter, before any
            // value is added.
            if (info == null) throw new ArgumentNullException("info");

            // Writes 32 entries, and each key mirrors one GetValue call in the private
            // constructor, so keys, types and the entry list must change together. Nullable
            // members are added as null when empty. Object members are serialized by the
            // formatter, which needs them to be serializable as well.
            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("OpenPrice", OpenPrice);
            info.AddValue("IsPricePredefined", IsPricePredefined);
            info.AddValue("CommodityMark", CommodityMark);
            info.AddValue("Codes", Codes);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("LocalTaxes", LocalTaxes);
            info.AddValue("AssignedModifiers", AssignedModifiers);
            info.AddValue("AvailableSimpleModifiers", AvailableSimpleModifiers);
            info.AddValue("AvailableGroupModifiers", AvailableGroupModifiers);
            info.AddValue("FoodValue", FoodValue);
            info.AddValue("Amount", Amount);
            info.AddValue("CookingStartTime", CookingStartTime);
            info.AddValue("CookingFinishTime", CookingFinishTime);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("ServeTime", ServeTime);
            info.AddValue("Comment", Comment);
            info.AddValue("Course", Course);
            info.AddValue("Size", Size);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Guest", Guest);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("Status", Status);
            info.AddValue("Deleted", Deleted);
            info.AddValue("DeletionMethod", DeletionMethod);
            info.AddValue("Waiter", Waiter);
        }

        #endregion

        #region Implementation of IEntity

        /// <summary>
        /// Explicit IEntity.Id forwards to the base Id, which is the value the Id key carries
        /// through serialization.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
