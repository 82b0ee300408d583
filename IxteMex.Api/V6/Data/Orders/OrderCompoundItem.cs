extern alias IxteMexApiV6;
namespace IxteMex.Api.V6.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Api.Data;
    using IxteMexApiV6::IxteMex.Api.Data.Assortment;
    using IxteMexApiV6::IxteMex.Api.Data.Orders;
    using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
    using IxteMexApiV6::IxteMex.Api.Data.Security;

    /// <summary>
    /// Serializable carrier for a dish made of two halves. Every field is written by GetObjectData
    /// and read back by the private constructor under the same key, so a new property needs an
    /// entry in both or it is lost in transit.
    /// </summary>
    [Serializable]
    internal sealed class OrderCompoundItem : Entity, IOrderCompoundItem
    {
        /// <summary>
        /// Id is passed to Entity here, and on deserialization it is read first so the base
        /// constructor gets it before any other field is restored.
        /// </summary>
        public OrderCompoundItem(Guid id) : base( id)
        {
        }

        #region IOrderCompoundItem Members

        public ICompoundItemTemplate Template { get; set; }

        public IOrderCompoundItemComponent PrimaryComponent { get; set; }

        public IOrderCompoundItemComponent SecondaryComponent { get; set; }

        /// <summary>
        /// The read-only lists have internal setters, so only this assembly fills them. The
        /// formatter restores them as whatever list instance was serialized.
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

        #endregion

        #region IOrderCookingItem Members

        public DateTime? PrintTime { get; set; }

        public OrderItemStatus Status { get; set; }

        #endregion

        #region IOrderRootItem Members

        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IUser Waiter { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Called by the formatter through the ISerializable pattern; private, because nothing else
        /// should build an item from a SerializationInfo. GetValue throws SerializationException
        /// when a key is missing, so data written without one of these keys cannot be read.
        /// </summary>
        private OrderCompoundItem(SerializationInfo info, StreamingContext context) : base( (Guid)info.GetValue( "Id", typeof(Guid)))
        {
            Template = (ICompoundItemTemplate)info.GetValue( "Template", typeof(ICompoundItemTemplate));
            PrimaryComponent = (IOrderCompoundItemComponent)info.GetValue( "PrimaryComponent", typeof(IOrderCompoundItemComponent));
            SecondaryComponent = (IOrderCompoundItemComponent)info.GetValue( "SecondaryComponent", typeof(IOrderCompoundItemComponent));
            CommonModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue( "CommonModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableCommonSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue( "AvailableCommonSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableCommonGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue( "AvailableCommonGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            AvailableComponentSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue( "AvailableComponentSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableComponentGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue( "AvailableComponentGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            Amount = (decimal)info.GetValue( "Amount", typeof(decimal));
            // Nullable values are written as boxed objects, so a null time comes back as null
            // rather than as a default DateTime.
            CookingStartTime = (DateTime?)info.GetValue( "CookingStartTime", typeof(DateTime?));
            CookingFinishTime = (DateTime?)info.GetValue( "CookingFinishTime", typeof(DateTime?));
            CookingTime = (TimeSpan?)info.GetValue( "CookingTime", typeof(TimeSpan?));
            ServeTime = (DateTime?)info.GetValue( "ServeTime", typeof(DateTime?));
            Comment = (IOrderCookingItemComment)info.GetValue( "Comment", typeof(IOrderCookingItemComment));
            // Enums are stored by their own type; a value that has no named member still
            // round-trips as its underlying number.
            Course = (OrderItemCourse)info.GetValue( "Course", typeof(OrderItemCourse));
            Size = (IProductSize)info.GetValue( "Size", typeof(IProductSize));
            Kitchen = (IRestaurantSection)info.GetValue( "Kitchen", typeof(IRestaurantSection));
            Guest = (IOrderGuestItem)info.GetValue( "Guest", typeof(IOrderGuestItem));
            PrintTime = (DateTime?)info.GetValue( "PrintTime", typeof(DateTime?));
            Status = (OrderItemStatus)info.GetValue( "Status", typeof(OrderItemStatus));
            Deleted = (bool)info.GetValue( "Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue( "DeletionMethod", typeof(IDeletionMethod));
            Waiter = (IUser)info.GetValue( "Waiter", typeof(IUser));
        }

        /// <summary>
        /// LinkDemand limits direct callers to code holding the serialization formatter permission,
        /// as the ISerializable contract expects.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            // The guard is needed because every following AddValue would otherwise fail with a
            // less specific NullReferenceException.
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            // Keys must stay identical to those read in the deserialization constructor; renaming
            // one on only one side breaks reading of every stored or transmitted item.
            info.AddValue( "Id", Id);
            info.AddValue( "Template", Template);
            info.AddValue( "PrimaryComponent", PrimaryComponent);
            info.AddValue( "SecondaryComponent", SecondaryComponent);
            info.AddValue( "CommonModifiers", CommonModifiers);
            info.AddValue( "AvailableCommonSimpleModifiers", AvailableCommonSimpleModifiers);
            info.AddValue( "AvailableCommonGroupModifiers", AvailableCommonGroupModifiers);
            info.AddValue( "AvailableComponentSimpleModifiers", AvailableComponentSimpleModifiers);
            info.AddValue( "AvailableComponentGroupModifiers", AvailableComponentGroupModifiers);
            info.AddValue( "Amount", Amount);
            info.AddValue( "CookingStartTime", CookingStartTime);
            info.AddValue( "CookingFinishTime", CookingFinishTime);
            info.AddValue( "CookingTime", CookingTime);
            info.AddValue( "ServeTime", ServeTime);
            info.AddValue( "Comment", Comment);
            info.AddValue( "Course", Course);
            info.AddValue( "Size", Size);
            info.AddValue( "Kitchen", Kitchen);
            info.AddValue( "Guest", Guest);
            info.AddValue( "PrintTime", PrintTime);
            info.AddValue( "Status", Status);
            info.AddValue( "Deleted", Deleted);
            info.AddValue( "DeletionMethod", DeletionMethod);
            info.AddValue( "Waiter", Waiter);
        }

        #endregion
    }
}
