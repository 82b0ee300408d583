extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V6.Data.Kitchen
{
    /// <summary>
    /// A two-part dish, with a primary and a secondary component plus modifiers shared by both. It
    /// is also an IKitchenOrderCookingItem, so its stage fields share key names with the other
    /// cooking item classes.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderCompoundItem : Entity, IKitchenOrderCompoundItem, IKitchenOrderCookingItem, ISerializable, IEntity
    {
        public KitchenOrderCompoundItem(Guid id) : base(id)
        {
        }

        public ICompoundItemTemplate Template { get; set; }
        public IKitchenOrderCompoundItemComponent PrimaryComponent { get; set; }
        public IKitchenOrderCompoundItemComponent SecondaryComponent { get; set; }
        public IReadOnlyList<IKitchenOrderItemModifier> CommonModifiers { get; internal set; }
        public OrderItemCourse Course { get; set; }
        public bool IsCookingStarted { get; set; }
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
        public IKitchenOrderItemProductComment Comment { get; set; }
        public Guid BaseOrderItemId { get; set; }

        Guid IEntity.Id
        {
            get { return Id; }
        }

        #region Serialization

        /// <summary>
        /// Id must be read inside the base call because Entity receives it through its constructor.
        /// The component and template keys are specific to this class.
        /// </summary>
        private KitchenOrderCompoundItem(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Template = (ICompoundItemTemplate) info.GetValue("Template", typeof (ICompoundItemTemplate));
            PrimaryComponent = (IKitchenOrderCompoundItemComponent) info.GetValue("PrimaryComponent", typeof (IKitchenOrderCompoundItemComponent));
            // SecondaryComponent is read like any other reference, so a null stored value comes
            // back as null. Callers should not assume that both components are present.
            SecondaryComponent = (IKitchenOrderCompoundItemComponent) info.GetValue("SecondaryComponent", typeof (IKitchenOrderCompoundItemComponent));
            // CommonModifiers uses its own key name, separate from the "Modifiers" key used by
            // product items. Do not merge the names, because each class reads only its own key.
            CommonModifiers = (IReadOnlyList<IKitchenOrderItemModifier>) info.GetValue("CommonModifiers", typeof (IReadOnlyList<IKitchenOrderItemModifier>));
            Course = (OrderItemCourse) info.GetValue("Course", typeof (OrderItemCourse));
            IsCookingStarted = (bool) info.GetValue("IsCookingStarted", typeof (bool));
            PrintTime = (DateTime) info.GetValue("PrintTime", typeof (DateTime));
            EstimatedCookingBeginTime = (DateTime?) info.GetValue("EstimatedCookingBeginTime", typeof (DateTime?));
            // The four numbered stage times, then ProcessingCompleteTime and ServeTime, are all
            // nullable. A stage with no time round-trips as null.
            Processing1BeginTime = (DateTime?) info.GetValue("Processing1BeginTime", typeof (DateTime?));
            Processing2BeginTime = (DateTime?) info.GetValue("Processing2BeginTime", typeof (DateTime?));
            Processing3BeginTime = (DateTime?) info.GetValue("Processing3BeginTime", typeof (DateTime?));
            Processing4BeginTime = (DateTime?) info.GetValue("Processing4BeginTime", typeof (DateTime?));
            ProcessingCompleteTime = (DateTime?) info.GetValue("ProcessingCompleteTime", typeof (DateTime?));
            ServeTime = (DateTime?) info.GetValue("ServeTime", typeof (DateTime?));
            ProcessingStatus = (KitchenOrderItemProcessingStatus) info.GetValue("ProcessingStatus",
                                                                                typeof(KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?) info.GetValue("CookingTime", typeof(TimeSpan?));
            Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof (IRestaurantSection));
            Size = (IProductSize) info.GetValue("Size", typeof (IProductSize));
            Deleted = (bool) info.GetValue("Deleted", typeof (bool));
            ServeGroupNumber = (int) info.GetValue("ServeGroupNumber", typeof (int));
            Comment = (IKitchenOrderItemProductComment) info.GetValue("Comment", typeof (IKitchenOrderItemProductComment));
            BaseOrderItemId = (Guid)info.GetValue("BaseOrderItemId", typeof(Guid));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Writes every key the private constructor reads, with the same names. Adding a
            // property without adding it on both sides breaks round-tripping.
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
            info.AddValue("BaseOrderItemId", BaseOrderItemId);
        }

        #endregion
    }
}
