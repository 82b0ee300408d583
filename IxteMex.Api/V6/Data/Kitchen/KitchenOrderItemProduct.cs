extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using System;
using System.Collections.Generic;
using IxteMex.Api.V6.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMex.Api.V6.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V6.Data.Kitchen
{
    /// <summary>
    /// Dish line of a kitchen order. It repeats every cooking-item field and adds Amount, Product
    /// and Modifiers, and it is serialized under its own key set.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderItemProduct : IxteMex.Api.Data.Entity, IKitchenOrderItemProduct, IKitchenOrderCookingItem, ISerializable
    {
		
        public KitchenOrderItemProduct(Guid id) : base(id)
        {
        }
		
        /// <summary>
        /// The amount is Decimal here, so fractional portions are kept.
        /// </summary>
        public Decimal Amount { get; set; }
        
        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
        
        /// <summary>
        /// The setter is internal, so only this assembly replaces the list; the deserialization
        /// constructor fills it too.
        /// </summary>
        public IReadOnlyList<IKitchenOrderItemModifier> Modifiers { get; internal set; }
        
        public IxteMexApiV6::IxteMex.Api.Data.Orders.OrderItemCourse Course { get; set; }
        
        public System.Boolean IsCookingStarted { get; set; }
        
        public System.DateTime PrintTime { get; set; }
        
        public System.Nullable<System.DateTime> EstimatedCookingBeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing1BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing2BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing3BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> Processing4BeginTime { get; set; }
        
        public System.Nullable<System.DateTime> ProcessingCompleteTime { get; set; }
        
        public System.Nullable<System.DateTime> ServeTime { get; set; }
        
        public IxteMexApiV6::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        
        public System.Nullable<System.TimeSpan> CookingTime { get; set; }
        
        public IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection Kitchen { get; set; }
        
        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }
        
        public Boolean Deleted { get; set; }
        
        public Int32 ServeGroupNumber { get; set; }
        
        public IKitchenOrderItemProductComment Comment { get; set; }
        
        /// <summary>
        /// Reads the three product-specific keys plus every cooking-item key; all must be present
        /// or deserialization throws.
        /// </summary>
        private KitchenOrderItemProduct(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        
            this.Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
        
            this.Product = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Product", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct));
        
            // The modifier list comes back as its serialized concrete type; null stays null.
            this.Modifiers = (IReadOnlyList<IKitchenOrderItemModifier>)info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderItemModifier>));
        
            this.Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
        
            this.IsCookingStarted = (System.Boolean)info.GetValue("IsCookingStarted", typeof(System.Boolean));
        
            this.PrintTime = (System.DateTime)info.GetValue("PrintTime", typeof(System.DateTime));
        
            // A nullable stage time that was never set is restored as null, not as
            // default(DateTime).
            this.EstimatedCookingBeginTime = (System.Nullable<System.DateTime>)info.GetValue("EstimatedCookingBeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing1BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing1BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing2BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing2BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing3BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing3BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.Processing4BeginTime = (System.Nullable<System.DateTime>)info.GetValue("Processing4BeginTime", typeof(System.Nullable<System.DateTime>));
        
            this.ProcessingCompleteTime = (System.Nullable<System.DateTime>)info.GetValue("ProcessingCompleteTime", typeof(System.Nullable<System.DateTime>));
        
            this.ServeTime = (System.Nullable<System.DateTime>)info.GetValue("ServeTime", typeof(System.Nullable<System.DateTime>));
        
            this.ProcessingStatus = (IxteMexApiV6::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(IxteMexApiV6::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus));
        
            // CookingTime is stored on its own and is not recomputed from the stage timestamps on
            // load.
            this.CookingTime = (System.Nullable<System.TimeSpan>)info.GetValue("CookingTime", typeof(System.Nullable<System.TimeSpan>));
        
            this.Kitchen = (IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection)info.GetValue("Kitchen", typeof(IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
        
            this.Size = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize)info.GetValue("Size", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize));
        
            this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
        
            this.ServeGroupNumber = (Int32)info.GetValue("ServeGroupNumber", typeof(Int32));
        
            this.Comment = (IKitchenOrderItemProductComment)info.GetValue("Comment", typeof(IKitchenOrderItemProductComment));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // Required first so the reader can pass it to the base entity.
            info.AddValue("Id", this.Id);
        
            info.AddValue("Amount", this.Amount);
        
            info.AddValue("Product", this.Product);
        
            // Serializing modifiers pulls in their whole graph, so every modifier type must be
            // serializable.
            info.AddValue("Modifiers", this.Modifiers);
        
            info.AddValue("Course", this.Course);
        
            info.AddValue("IsCookingStarted", this.IsCookingStarted);
        
            info.AddValue("PrintTime", this.PrintTime);
        
            // Nullable values are written even when empty, because the reading constructor looks
            // up every key.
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
        
            // Deleted items are copied like the others; the flag only marks them.
            info.AddValue("Deleted", this.Deleted);
        
            info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
        
            info.AddValue("Comment", this.Comment);
        }
    }
}
