/*
 * Represents a kitchen order item made from one product: amount, product and its modifiers. It
 * also carries the course, status, timing, kitchen, size, deletion, serve group, comment and
 * base-order-item fields shared with the other cooking item classes. It is a Guid-keyed Entity
 * that serializes itself: GetObjectData writes each property by name and the private constructor
 * reads each name back. The two sets of keys must match for a round trip to work.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V7.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderProductItem : Entity, IKitchenOrderProductItem, IKitchenOrderCookingItem, ISerializable, IEntity
    {
        /// <summary>
        /// Only the id is set here, through the Entity base; Amount starts at zero and Modifiers at
        /// null.
        /// </summary>
        public KitchenOrderProductItem(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Decimal, so fractional amounts are kept exactly through serialization.
        /// </summary>
        public decimal Amount { get; set; }
        public IProduct Product { get; set; }
        /// <summary>
        /// Internal setter: only this assembly may assign the list. A null list is written and
        /// restored as null.
        /// </summary>
        public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; internal set; }
        public OrderItemCourse Course { get; set; }
        public bool IsCookingStarted { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null, unlike the stage
        /// times below.
        /// </summary>
        public DateTime PrintTime { get; set; }
        public DateTime? EstimatedCookingBeginTime { get; set; }
        public DateTime? Processing1BeginTime { get; set; }
        public DateTime? Processing2BeginTime { get; set; }
        public DateTime? Processing3BeginTime { get; set; }
        public DateTime? Processing4BeginTime { get; set; }
        public DateTime? ProcessingCompleteTime { get; set; }
        public DateTime? ServeTime { get; set; }
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        public TimeSpan? CookingTime { get; set; }
        public IRestaurantSection Kitchen { get; set; }
        public IProductSize Size { get; set; }
        public bool Deleted { get; set; }
        public int ServeGroupNumber { get; set; }
        public IKitchenOrderCookingItemComment Comment { get; set; }
        public Guid BaseOrderItemId { get; set; }

        /// <summary>
        /// Explicit IEntity member returning the Id kept by the Entity base.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #region Serialization

        /// <summary>
        /// Deserialization constructor; the Id is fetched inside the base call because Entity needs
        /// it first. Name lookup means the order of reads doesn't matter, but a missing key makes
        /// GetValue throw SerializationException.
        /// </summary>
        private KitchenOrderProductItem(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            // GetValue converts the stored value to decimal; the cast then unboxes it.
            Amount = (decimal) info.GetValue("Amount", typeof (decimal));
            Product = (IProduct) info.GetValue("Product", typeof (IProduct));
            Modifiers = (IReadOnlyList<IKitchenOrderModifierItem>) info.GetValue("Modifiers", typeof (IReadOnlyList<IKitchenOrderModifierItem>));
            Course = (OrderItemCourse) info.GetValue("Course", typeof (OrderItemCourse));
            IsCookingStarted = (bool) info.GetValue("IsCookingStarted", typeof (bool));
            PrintTime = (DateTime) info.GetValue("PrintTime", typeof (DateTime));
            EstimatedCookingBeginTime = (DateTime?) info.GetValue("EstimatedCookingBeginTime", typeof (DateTime?));
            Processing1BeginTime = (DateTime?) info.GetValue("Processing1BeginTime", typeof (DateTime?));
            Processing2BeginTime = (DateTime?) info.GetValue("Processing2BeginTime", typeof (DateTime?));
            Processing3BeginTime = (DateTime?) info.GetValue("Processing3BeginTime", typeof (DateTime?));
            Processing4BeginTime = (DateTime?) info.GetValue("Processing4BeginTime", typeof (DateTime?));
            ProcessingCompleteTime = (DateTime?) info.GetValue("ProcessingCompleteTime", typeof (DateTime?));
            ServeTime = (DateTime?) info.GetValue("ServeTime", typeof (DateTime?));
            // The enum comes back boxed with its own type; the cast only unboxes it.
            ProcessingStatus = (KitchenOrderItemProcessingStatus) info.GetValue("ProcessingStatus",
                                                                                typeof(KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?) info.GetValue("CookingTime", typeof(TimeSpan?));
            Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof (IRestaurantSection));
            Size = (IProductSize) info.GetValue("Size", typeof (IProductSize));
            Deleted = (bool) info.GetValue("Deleted", typeof (bool));
            ServeGroupNumber = (int) info.GetValue("ServeGroupNumber", typeof (int));
            Comment = (IKitchenOrderCookingItemComment) info.GetValue("Comment", typeof (IKitchenOrderCookingItemComment));
            BaseOrderItemId = (Guid)info.GetValue("BaseOrderItemId", typeof(Guid));
        }

        /// <summary>
        /// Callers linking to this method must hold the serialization formatter permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any value is written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Amount", Amount);
            // The product and modifiers are written as object references, so their runtime objects
            // must be serializable too, or the formatter fails while writing the graph.
            info.AddValue("Product", Product);
            info.AddValue("Modifiers", Modifiers);
            info.AddValue("Course", Course);
            info.AddValue("IsCookingStarted", IsCookingStarted);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
            info.AddValue("Processing1BeginTime", Processing1BeginTime);
            info.AddValue("Processing2BeginTime", Processing2BeginTime);
            info.AddValue("Processing3BeginTime", Processing3BeginTime);
            info.AddValue("Processing4BeginTime", Processing4BeginTime);
            info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
            info.AddValue("ServeTime", ServeTime);
            info.AddValue("ProcessingStatus", ProcessingStatus);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Size", Size);
            info.AddValue("Deleted", Deleted);
            info.AddValue("ServeGroupNumber", ServeGroupNumber);
            info.AddValue("Comment", Comment);
            info.AddValue("BaseOrderItemId", BaseOrderItemId);
        }

        #endregion
    }
}
