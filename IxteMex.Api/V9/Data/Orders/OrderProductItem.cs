/*
 * Represents a product line of an order as an entity. It holds the product and its custom name,
 * pricing values, identifier codes, assigned and available modifiers, amount, cooking and serving
 * times, comment, course, size, kitchen, guest, print time, status, deletion data and waiter. Its
 * only behavior is runtime serialization. GetObjectData writes the id and all 29 properties under
 * keys equal to their names. The private constructor reads the same keys back, passing Id to the
 * Entity base first, so the two must always be changed together.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class OrderProductItem: Entity, IOrderProductItem, ISerializable, IOrderProductItemStub
    {
        /// <summary>
        /// Only the id is set. Reference properties start null, nullable times and prices start
        /// without a value, and numbers start at zero.
        /// </summary>
        public OrderProductItem(Guid id): base(id)
        {
        }

        // <inheritdoc />
        public IProduct Product { get; set; }

        // <inheritdoc />
        public string ProductCustomName { get; set; }

        // <inheritdoc />
        public decimal Price { get; set; }

        // <inheritdoc />
        public decimal Cost { get; set; }

        // <inheritdoc />
        public decimal? OpenPrice { get; set; }

        // <inheritdoc />
        public bool IsPricePredefined { get; set; }

        // <inheritdoc />
        public string CommodityMark { get; set; }

        // <inheritdoc />
        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }

        // <inheritdoc />
        public decimal ResultSum { get; set; }

        // <inheritdoc />
        public decimal? TaxPercent { get; set; }

        // <inheritdoc />
        public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; internal set; }

        // <inheritdoc />
        public IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; internal set; }

        // <inheritdoc />
        public IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; internal set; }

        // <inheritdoc />
        public FoodValue FoodValue { get; set; }

        // <inheritdoc />
        public decimal Amount { get; set; }

        // <inheritdoc />
        public DateTime? CookingStartTime { get; set; }

        // <inheritdoc />
        public DateTime? CookingFinishTime { get; set; }

        // <inheritdoc />
        public TimeSpan? CookingTime { get; set; }

        // <inheritdoc />
        public DateTime? ServeTime { get; set; }

        // <inheritdoc />
        public IOrderCookingItemComment Comment { get; set; }

        // <inheritdoc />
        public OrderItemCourse Course { get; set; }

        // <inheritdoc />
        public IProductSize Size { get; set; }

        // <inheritdoc />
        public IRestaurantSection Kitchen { get; set; }

        // <inheritdoc />
        public IOrderGuestItem Guest { get; set; }

        // <inheritdoc />
        public DateTime? PrintTime { get; set; }

        // <inheritdoc />
        public OrderItemStatus Status { get; set; }

        // <inheritdoc />
        public bool Deleted { get; set; }

        // <inheritdoc />
        public IDeletionMethod DeletionMethod { get; set; }

        // <inheritdoc />
        public IUser Waiter { get; set; }

        #region Serialization

        /// <summary>
        /// The formatter calls this constructor through reflection. Referenced objects such as
        /// Product, Guest or DeletionMethod may still be incomplete while it runs, so the
        /// constructor only stores them.
        /// </summary>
        private OrderProductItem(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // A missing key throws SerializationException, so every key written in GetObjectData
            // must exist in any stream read here.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            // A null OpenPrice is boxed to null on write, and the cast to decimal? turns it back
            // into no value; a set price such as 12.50 comes back as 12.50.
            OpenPrice = (decimal?)info.GetValue("OpenPrice", typeof(decimal?));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            CommodityMark = (string)info.GetValue("CommodityMark", typeof (string));
            // The nested lists keep their runtime types, which must be serializable, and each
            // inner list is restored as part of the same object graph.
            Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            // The list properties have internal setters, so outside this assembly nothing can
            // assign them.
            AssignedModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("AssignedModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            // Amount is a decimal here, unlike the int Amount of OrderCombo, so fractional amounts
            // survive the round trip.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            // The cooking, serve and print times are all nullable and come back as no value when
            // they were unset on write.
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
            // Deleted and DeletionMethod are stored independently, and neither read checks the
            // other.
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        /// <summary>
        /// The LinkDemand restricts direct callers of GetObjectData to code granted the
        /// serialization-formatter permission under code access security.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info throws before anything is written.
            if (info == null)
                throw new ArgumentNullException("info");

            // SerializationInfo looks values up by name, so the order of these calls does not
            // matter, but every key must match the constructor exactly.
            info.AddValue("Id", this.Id);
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

        /// <summary>
        /// Explicitly implements IEntity.Id by returning the Entity base Id.
        /// </summary>
        Guid IEntity.Id => this.Id;

        #endregion
    }
}
