/*
 * Holds a single product line of an order: the product and an optional custom name, pricing,
 * identification codes, tax figures, assigned and available modifiers, nutrition data, and the
 * cooking and status fields it shares with other cooking items. The class serializes itself
 * through ISerializable. GetObjectData writes every property under a string key, and the private
 * constructor reads the same keys back, so the two key lists must stay in step. The entity Id goes
 * to the base Entity constructor rather than to a property.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IFixedSimpleModifier = IxteMex.Api.Data.Orders.IFixedSimpleModifier;
using IFixedGroupModifier = IxteMex.Api.Data.Orders.IFixedGroupModifier;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// This class implements both the order-item interfaces and their stub interfaces, so one
    /// object fills all of those roles. Sealed and internal, so the custom serialization below is
    /// the type's only wire format.
    /// </summary>
    [Serializable]
    internal sealed class OrderProductItem : Entity, IOrderProductItem, IOrderCookingItem, IOrderRootItem, System.Runtime.Serialization.ISerializable, IEntity, IOrderRootItemStub, IOrderCookingItemStub, IOrderProductItemStub
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="OrderProductItem"/>.
        /// </summary>
        public OrderProductItem(Guid id) : base(id)
        {
        }

        public IProduct Product { get; set; }

        /// <summary>
        /// The custom name is stored next to Product and is not combined with it here. Both are
        /// serialized, and either may be null.
        /// </summary>
        public string ProductCustomName { get; set; }

        /// <summary>
        /// Price, Cost and ResultSum are each plain stored values. This class does not derive
        /// ResultSum from Price and Amount: with Price 100 and Amount 2, ResultSum keeps whatever
        /// value was assigned.
        /// </summary>
        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        /// <summary>
        /// OpenPrice is nullable, unlike Price. A null value round-trips as null, not as 0.
        /// </summary>
        public decimal? OpenPrice { get; set; }

        /// <summary>
        /// The flag is stored on its own, and nothing here checks it against OpenPrice or Price.
        /// </summary>
        public bool IsPricePredefined { get; set; }

        /// <summary>
        /// This string is serialized as given, and a null value comes back as null.
        /// </summary>
        public string CommodityMark { get; set; }

        /// <summary>
        /// A list of lists: each inner list is a separate group of identifier codes. The whole
        /// nested structure, for example two inner lists holding one and three codes, is serialized
        /// as a single object graph and restored the same way.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// TaxPercent and VatSum are nullable and independent. Setting TaxPercent to 20 does not
        /// fill in VatSum here.
        /// </summary>
        public decimal? TaxPercent { get; set; }

        public decimal? VatSum { get; set; }

        /// <summary>
        /// Local taxes are kept apart from the VAT fields. As with the other lists, the setter is
        /// internal to this assembly.
        /// </summary>
        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        /// <summary>
        /// Modifiers already assigned to the line are kept apart from the simple and group
        /// modifiers that are merely available. Each of the three lists is serialized under its own
        /// key.
        /// </summary>
        public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; internal set; }

        public IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; internal set; }

        public FoodValue FoodValue { get; set; }

        /// <summary>
        /// Decimal amount, so fractional quantities are stored exactly.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// The cooking timestamps and CookingTime are nullable and stored independently. Nothing
        /// here computes one from the others.
        /// </summary>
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

        /// <summary>
        /// Deleted and DeletionMethod are stored separately, with no consistency check between
        /// them.
        /// </summary>
        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IUser Waiter { get; set; }

        #region ISerializable members

        /// <summary>
        /// Десериализует экземпляр <see cref="OrderProductItem"/>.
        /// </summary>
        private OrderProductItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Values are looked up by key name, so the order of these reads does not matter. A
            // missing key throws a SerializationException from GetValue.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            // A nullable decimal stored as null is read back as null, and the nullable cast
            // accepts it.
            OpenPrice = (decimal?)info.GetValue("OpenPrice", typeof(decimal?));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            CommodityMark = (string)info.GetValue("CommodityMark", typeof(string));
            // The nested list comes back as the same list object graph that was written. The cast
            // only confirms that it matches the interface shape.
            Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            AssignedModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("AssignedModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            // FoodValue is read back under its own key, as whatever object was stored for it.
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
            DeletionMethod = (IxteMex.Api.Data.Orders.IDeletionMethod)info.GetValue("DeletionMethod", typeof(IxteMex.Api.Data.Orders.IDeletionMethod));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        /// <summary>
        /// Заполняет объект сериализации <paramref name="info"/> данными, необходимыми для сериализации экземпляра <see cref="OrderProductItem"/>.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The null check runs before anything is added, so a null info object fails with
            // nothing written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Id belongs to the base Entity. The constructor reads it first, because the base
            // constructor needs it.
            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("OpenPrice", OpenPrice);
            info.AddValue("IsPricePredefined", IsPricePredefined);
            info.AddValue("CommodityMark", CommodityMark);
            // The codes are added as one value, so the formatter serializes every inner list along
            // with the outer one.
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
            // The keys written here must match the keys read by the private constructor one for
            // one, or deserialization fails or loses data.
            info.AddValue("Waiter", Waiter);
        }

        #endregion

        /// <summary>
        /// Внутренний идентификатор сущности.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
