/*
 * Models one item of a kitchen order: its course, size, kitchen section, timing stamps, processing
 * status, deleted flag, serve group and comment, each round-tripped by a matching AddValue and
 * GetValue pair. GetObjectData writes the Id and seventeen properties under their own names, and
 * the private constructor reads them back and passes Id to the Entity base.
 * KitchenOrderItemProduct also implements IKitchenOrderCookingItem with the same members and keys,
 * so a member added to that interface has to be added, and serialized, in both classes.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
using System;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderCookingItem : IxteMex.Api.Data.Entity, IKitchenOrderCookingItem, ISerializable
    {
		
        public KitchenOrderCookingItem(Guid id) : base(id)
        {
        }
		
        public IxteMexApiV5::IxteMex.Api.V5.Data.Orders.OrderItemCourse Course { get; set; }
        
        public System.Boolean IsCookingStarted { get; set; }
        
        /// <summary>
        /// PrintTime is a plain DateTime, so unlike the stamps below it has a value even when never
        /// set, namely DateTime.MinValue by default.
        /// </summary>
        public System.DateTime PrintTime { get; set; }
        
        /// <summary>
        /// These nullable stamps stay null until assigned. Null survives the round trip because the
        /// stored value is null and casting it back to Nullable&lt;DateTime&gt; gives an empty
        /// value.
        /// </summary>
        public System.Nullable<System.DateTime> EstimatedCookingBeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing1BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing2BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing3BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing4BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> ProcessingCompleteTime { get; set; }
        
        public System.Nullable<System.DateTime> ServeTime { get; set; }
        
        public IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        
        /// <summary>
        /// CookingTime is a separate nullable TimeSpan, and nothing in this class derives it from
        /// the begin and complete stamps.
        /// </summary>
        public System.Nullable<System.TimeSpan> CookingTime { get; set; }
        
        /// <summary>
        /// Kitchen and Size are interfaces from the aliased assembly, and the formatter serializes
        /// the concrete object behind each, which therefore must be serializable.
        /// </summary>
        public IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection Kitchen { get; set; }
        
        public IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize Size { get; set; }
        
        /// <summary>
        /// Deleted is an ordinary flag, and items marked deleted are serialized like any other.
        /// </summary>
        public Boolean Deleted { get; set; }
        
        public Int32 ServeGroupNumber { get; set; }
        
        public IKitchenOrderItemProductComment Comment { get; set; }
        
        /// <summary>
        /// Id is read in the base-constructor call since Entity is built before this body runs. If
        /// any key is missing, GetValue throws SerializationException.
        /// </summary>
        private KitchenOrderCookingItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        
            this.Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
        
            this.IsCookingStarted = (System.Boolean)info.GetValue("IsCookingStarted", typeof(System.Boolean));
        
            this.PrintTime = (System.DateTime)info.GetValue("PrintTime", typeof(System.DateTime));
        
            this.EstimatedCookingBeginTime = (System.Nullable<System.DateTime>)info.GetValue("EstimatedCookingBeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing1BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing1BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing2BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing2BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing3BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing3BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing4BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing4BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.ProcessingCompleteTime = (System.Nullable<System.DateTime>)info.GetValue("ProcessingCompleteTime", typeof(System.Nullable<System.DateTime>));
        
            this.ServeTime = (System.Nullable<System.DateTime>)info.GetValue("ServeTime", typeof(System.Nullable<System.DateTime>));
        
            this.ProcessingStatus = (IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.KitchenOrderItemProcessingStatus));
        
            this.CookingTime = (System.Nullable<System.TimeSpan>)info.GetValue("CookingTime", typeof(System.Nullable<System.TimeSpan>));
        
            this.Kitchen = (IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection)info.GetValue("Kitchen", typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection));
        
            this.Size = (IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize)info.GetValue("Size", typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize));
        
            this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
        
            this.ServeGroupNumber = (Int32)info.GetValue("ServeGroupNumber", typeof(Int32));
        
            this.Comment = (IKitchenOrderItemProductComment)info.GetValue("Comment", typeof(IKitchenOrderItemProductComment));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission,
        /// so only callers granted that permission can link to this method.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // SerializationInfo looks values up by name, so the order of these calls does not
            // matter. Each name here must still equal the one the constructor reads.
            info.AddValue("Id", this.Id);
        
            info.AddValue("Course", this.Course);
        
            info.AddValue("IsCookingStarted", this.IsCookingStarted);
        
            info.AddValue("PrintTime", this.PrintTime);
        
            // Unset nullable stamps are stored as null entries rather than left out, so the
            // constructor finds every key.
            info.AddValue("EstimatedCookingBeginTime", this.EstimatedCookingBeginTime);
        
            info.AddValue("Processing1BeginTime", this.Processing1BeginTime);
        
            info.AddValue("Processing2BeginTime", this.Processing2BeginTime);
        
            info.AddValue("Processing3BeginTime", this.Processing3BeginTime);
        
            info.AddValue("Processing4BeginTime", this.Processing4BeginTime);
        
            info.AddValue("ProcessingCompleteTime", this.ProcessingCompleteTime);
        
            info.AddValue("ServeTime", this.ServeTime);
        
            info.AddValue("ProcessingStatus", this.ProcessingStatus);
        
            info.AddValue("CookingTime", this.CookingTime);
        
            info.AddValue("Kitchen", this.Kitchen);
        
            info.AddValue("Size", this.Size);
        
            info.AddValue("Deleted", this.Deleted);
        
            info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
        
            // A null comment is stored as null and comes back as null.
            info.AddValue("Comment", this.Comment);
        }
    }
}
