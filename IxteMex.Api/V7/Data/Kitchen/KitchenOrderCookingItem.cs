/*
 * Holds a plain cooking item of a kitchen order: course, cooking-started flag, print and per-stage
 * times, processing status, cooking time, kitchen section, size, deletion flag, serve group
 * number, comment and the id of the base order item. It carries exactly the fields shared by the
 * compound and product item classes, with nothing of its own added. Serialization is done by hand:
 * GetObjectData stores each property under a string key and the private constructor fetches the
 * same keys, so renaming a key in one place and not the other makes deserialization throw.
 */
extern alias IxteMexApiV7;
using System;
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
    internal sealed class KitchenOrderCookingItem : Entity, IKitchenOrderCookingItem, ISerializable, IEntity
    {
        /// <summary>
        /// Passes the id to the Entity base; nullable times and references start as null, flags as
        /// false and ServeGroupNumber as zero.
        /// </summary>
        public KitchenOrderCookingItem(Guid id) : base(id)
        {
        }

        public OrderItemCourse Course { get; set; }
        public bool IsCookingStarted { get; set; }
        /// <summary>
        /// Non-nullable, so it always holds a value; when never set it is DateTime.MinValue.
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
        /// <summary>
        /// Nullable TimeSpan; a null value is written and read back as null.
        /// </summary>
        public TimeSpan? CookingTime { get; set; }
        public IRestaurantSection Kitchen { get; set; }
        public IProductSize Size { get; set; }
        /// <summary>
        /// A plain flag serialized as a bool; nothing in this class acts on it.
        /// </summary>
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
        /// Reads Id first, in the base-constructor call, because Entity receives it as an argument.
        /// Each later GetValue is a name lookup that throws if the key was never written.
        /// </summary>
        private KitchenOrderCookingItem(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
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
            // The enum comes back boxed with its own type, so the cast only unboxes it.
            ProcessingStatus = (KitchenOrderItemProcessingStatus) info.GetValue("ProcessingStatus",
                                                                                typeof (KitchenOrderItemProcessingStatus));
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
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Id lives in the Entity base but must be written here too, since the deserialization
            // constructor reads it to rebuild the base.
            info.AddValue("Id", Id);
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
