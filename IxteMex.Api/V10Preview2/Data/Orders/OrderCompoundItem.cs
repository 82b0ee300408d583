/*
 * Holds the state of one compound order item, built from a template with a primary and a secondary
 * component, and lets it round-trip through .NET runtime serialization. The public constructor
 * sets only the identifier, and callers then fill the settable properties. The modifier lists can
 * only be replaced from inside this assembly. GetObjectData writes every property under a string
 * key, and the private constructor reads the same keys back, so the two methods and the property
 * list must stay in step.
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
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Implements both the order item interfaces and the editor stub interfaces, so one instance
    /// can be handed out through either view. Because the class is sealed, its deserialization
    /// constructor can be private.
    /// </summary>
    [Serializable]
    internal sealed class OrderCompoundItem : Entity, IOrderCompoundItem, IOrderCookingItem, IOrderRootItem, ISerializable, IEntity, IOrderRootItemStub, IOrderCookingItemStub, IOrderCompoundItemStub
    {
        /// <summary>
        /// Sets only the identifier. Every other member keeps its default until assigned: null
        /// references, zero Amount, false Deleted and null for the nullable times.
        /// </summary>
        public OrderCompoundItem(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The formatter calls this when deserializing. Each GetValue looks up a key written by
        /// GetObjectData, and SerializationInfo throws when a key is absent, so renaming or
        /// removing a key on either side breaks reading. The Id is read first because the base
        /// constructor needs it.
        /// </summary>
        private OrderCompoundItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            PrimaryComponent = (IOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IOrderCompoundItemComponent));
            SecondaryComponent = (IOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IOrderCompoundItemComponent));
            // The four modifier lists come back as whatever concrete list the formatter wrote. The
            // cast only requires that list to implement IReadOnlyList of the given element type.
            CommonModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableCommonSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableCommonSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableCommonGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableCommonGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            AvailableComponentSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableComponentSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableComponentGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableComponentGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            // Value-type entries are unboxed by the cast. Nullable entries, such as the cooking
            // times, come back as null when null was written.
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

        #region IOrderItemStub

        public ICompoundItemTemplate Template { get; set; }
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }
        public IOrderCompoundItemComponent SecondaryComponent { get; set; }
        /// <summary>
        /// The internal setter stops code outside this assembly from replacing the list, though
        /// that code can still read it.
        /// </summary>
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; internal set; }
        public IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; internal set; }
        public IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; internal set; }
        public IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; internal set; }
        public IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; internal set; }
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

        #region Implementation of ISerializable

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the serialization-formatter permission
        /// where code access security is enforced.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info with an ArgumentNullException naming the parameter, rather than
            // failing on the first AddValue.
            if (info == null) throw new ArgumentNullException("info");

            // Key names here must match the deserialization constructor exactly. Order does not
            // matter, because SerializationInfo looks values up by name. Object values such as
            // Template, Guest and Waiter are serialized by the formatter as part of the graph, so
            // they must be serializable too for the call to succeed.
            info.AddValue("Id", Id);
            info.AddValue("Template", Template);
            info.AddValue("PrimaryComponent", PrimaryComponent);
            info.AddValue("SecondaryComponent", SecondaryComponent);
            info.AddValue("CommonModifiers", CommonModifiers);
            info.AddValue("AvailableCommonSimpleModifiers", AvailableCommonSimpleModifiers);
            info.AddValue("AvailableCommonGroupModifiers", AvailableCommonGroupModifiers);
            info.AddValue("AvailableComponentSimpleModifiers", AvailableComponentSimpleModifiers);
            info.AddValue("AvailableComponentGroupModifiers", AvailableComponentGroupModifiers);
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
        /// This explicit implementation returns the Id held by the Entity base. Code typed as
        /// IEntity therefore sees the identifier that was passed to the constructor or read from
        /// the Id key.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
