/*
 * Represents a compound item on a kitchen order as a Guid-identified entity. It links a template,
 * a primary and a secondary component and common modifiers, and holds the item's course, size,
 * kitchen section and comment. It also carries the item's print, cooking, processing and serve
 * times and its status. All twenty-two values round-trip through .NET runtime serialization:
 * GetObjectData writes each under its property name, and the private constructor reads them back,
 * with Id going through the base constructor.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;

namespace IxteMex.Api.V5.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderCompoundItem : IxteMex.Api.Data.Entity, IKitchenOrderCompoundItem, ISerializable
    {
        #region construction

        public KitchenOrderCompoundItem(Guid id)
            : base(id)
        {
        }

        #endregion

        #region implementation of IKitchenOrderCompoundItem

        public ICompoundItemTemplate Template { get; set; }

        /// <summary>
        /// Both components are stored by reference, so serializing the item also serializes the
        /// component objects and whatever they reference. A null SecondaryComponent round-trips as
        /// null.
        /// </summary>
        public IKitchenOrderCompoundItemComponent PrimaryComponent { get; set; }

        public IKitchenOrderCompoundItemComponent SecondaryComponent { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly, such as the deserialization
        /// constructor, can replace the list. The list object is stored by reference, and its
        /// runtime type must implement IReadOnlyList of modifiers for the cast on read to succeed.
        /// </summary>
        public IReadOnlyList<IKitchenOrderItemModifier> CommonModifiers { get; internal set; }

        public OrderItemCourse Course { get; set; }

        public Boolean IsCookingStarted { get; set; }

        /// <summary>
        /// PrintTime is a non-nullable DateTime, so it always has a value. The timestamps that
        /// follow are nullable and keep null when unset across serialization.
        /// </summary>
        public DateTime PrintTime { get; set; }

        public DateTime? EstimatedCookingBeginTime { get; set; }

        /// <summary>
        /// Processing1BeginTime through Processing4BeginTime and ProcessingCompleteTime are
        /// independent nullable values. This class does not tie them to ProcessingStatus or to each
        /// other.
        /// </summary>
        public DateTime? Processing1BeginTime
        {
            get;
            set;
        }

        public DateTime? Processing2BeginTime { get; set; }

        public DateTime? Processing3BeginTime { get; set; }

        public DateTime? Processing4BeginTime { get; set; }

        public DateTime? ProcessingCompleteTime { get; set; }

        public DateTime? ServeTime { get; set; }

        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public IProductSize Size { get; set; }

        public Boolean Deleted { get; set; }

        /// <summary>
        /// A plain Int32, stored and restored as is with no range check.
        /// </summary>
        public Int32 ServeGroupNumber { get; set; }

        public IKitchenOrderItemProductComment Comment { get; set; }

        #endregion

        #region implementation of ISerializable

        /// <summary>
        /// Invoked by the formatter during deserialization. Id is read inside the base constructor
        /// call, before the body runs, and the body then reads the other twenty-one keys. Each cast
        /// must match the type GetObjectData wrote; for example, EstimatedCookingBeginTime is cast
        /// to DateTime?, so a stored null becomes null again.
        /// </summary>
        private KitchenOrderCompoundItem(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            PrimaryComponent = (IKitchenOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IKitchenOrderCompoundItemComponent));
            SecondaryComponent = (IKitchenOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IKitchenOrderCompoundItemComponent));
            CommonModifiers = (IReadOnlyList<IKitchenOrderItemModifier>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<IKitchenOrderItemModifier>));
            Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
            IsCookingStarted = (Boolean)info.GetValue("IsCookingStarted", typeof(Boolean));
            PrintTime = (DateTime)info.GetValue("PrintTime", typeof(DateTime));
            EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
            Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
            Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
            Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
            Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
            ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
            Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
            ServeGroupNumber = (Int32)info.GetValue("ServeGroupNumber", typeof(Int32));
            Comment = (IKitchenOrderItemProductComment)info.GetValue("Comment", typeof(IKitchenOrderItemProductComment));
        }

        /// <summary>
        /// Throws ArgumentNullException for a null info before using it. The Deleted flag is
        /// written like any other value, so a deleted item still serializes in full.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Template", Template);
            info.AddValue("PrimaryComponent", PrimaryComponent);
            info.AddValue("SecondaryComponent", SecondaryComponent);
            info.AddValue("CommonModifiers", CommonModifiers);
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
        }
        #endregion
    }
}
