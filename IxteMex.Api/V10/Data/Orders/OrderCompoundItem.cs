/*
 * Holds one composite order line that is built from a primary and a secondary component, along
 * with its modifiers, cooking times, course, size, kitchen section, guest, status and deletion
 * state, and carries it across a serialization boundary. The class implements ISerializable, so
 * the formatter calls GetObjectData to write each property under a fixed string key. The private
 * constructor then reads the same keys back. Every key name must therefore match exactly on both
 * sides. The entity Id is written too and goes to the base Entity constructor rather than to a
 * property.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IOrderModifierItem = IxteMex.Api.Data.Orders.IOrderModifierItem;
using IFixedSimpleModifier = IxteMex.Api.Data.Orders.IFixedSimpleModifier;
using IFixedGroupModifier = IxteMex.Api.Data.Orders.IFixedGroupModifier;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// One instance implements both the order-item interfaces and their stub counterparts, so a
    /// single object serves every role those interfaces describe. Sealed and internal, so the
    /// custom serialization below is the only shape of this type.
    /// </summary>
    [Serializable]
    internal sealed class OrderCompoundItem : Entity, IOrderCompoundItem, IOrderCookingItem, IOrderRootItem, System.Runtime.Serialization.ISerializable, IEntity, IOrderRootItemStub, IOrderCookingItemStub, IOrderCompoundItemStub
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="OrderCompoundItem"/>.
        /// </summary>
        public OrderCompoundItem(Guid id) : base(id)
        {
        }

        public ICompoundItemTemplate Template { get; set; }

        /// <summary>
        /// The primary and secondary components are set independently, and nothing here requires
        /// either of them. A null component is written as null and read back as null.
        /// </summary>
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }

        /// <summary>
        /// Nothing here stops this from being the same object as PrimaryComponent. The formatter
        /// keeps object identity inside one graph, so a shared instance comes back shared.
        /// </summary>
        public IOrderCompoundItemComponent SecondaryComponent { get; set; }

        /// <summary>
        /// The setter is internal, so code outside this assembly can read the list but cannot swap
        /// it. Whether the list's contents can change depends on the list object that was assigned.
        /// </summary>
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; internal set; }

        /// <summary>
        /// The available modifiers are kept in four separate lists: common or per-component,
        /// crossed with simple or group. Each list is serialized under its own key and is never
        /// merged with the others.
        /// </summary>
        public IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; internal set; }

        public IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; internal set; }

        /// <summary>
        /// Amount is a decimal, so fractional quantities such as 0.5 are stored exactly.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// The three cooking values are nullable and independent of one another. CookingTime is
        /// stored as given and is not computed from start and finish here, so start 12:00, finish
        /// 12:20 and CookingTime null all round-trip unchanged.
        /// </summary>
        public DateTime? CookingStartTime { get; set; }

        public DateTime? CookingFinishTime { get; set; }

        public TimeSpan? CookingTime { get; set; }

        /// <summary>
        /// A null ServeTime survives serialization as null, just like the other nullable
        /// timestamps.
        /// </summary>
        public DateTime? ServeTime { get; set; }

        public IOrderCookingItemComment Comment { get; set; }

        public OrderItemCourse Course { get; set; }

        public IProductSize Size { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public IOrderGuestItem Guest { get; set; }

        public DateTime? PrintTime { get; set; }

        public OrderItemStatus Status { get; set; }

        /// <summary>
        /// Deleted and DeletionMethod are separate properties, and this class does not keep them
        /// consistent. A true flag with a null method, or the reverse, is stored as it stands.
        /// </summary>
        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IUser Waiter { get; set; }

        #region ISerializable members

        /// <summary>
        /// Десериализует экземпляр <see cref="OrderCompoundItem"/>.
        /// </summary>
        private OrderCompoundItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Each value is looked up by name, so the read order need not match the write order. A
            // key that is absent from the stream makes SerializationInfo.GetValue throw a
            // SerializationException.
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            PrimaryComponent = (IOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IOrderCompoundItemComponent));
            SecondaryComponent = (IOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IOrderCompoundItemComponent));
            // GetValue returns the list object that was originally serialized, whatever its
            // concrete type. The cast only checks that the object still satisfies the interface.
            CommonModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableCommonSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableCommonSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableCommonGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableCommonGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            AvailableComponentSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableComponentSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableComponentGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableComponentGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            // For value types the boxed result is unboxed by the cast. This needs the stored value
            // to be non-null and of exactly that type.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            // Writing a nullable DateTime with no value stores null. Reading with
            // typeof(DateTime?) returns null, which casts back to an empty nullable.
            CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
            CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            Comment = (IOrderCookingItemComment)info.GetValue("Comment", typeof(IOrderCookingItemComment));
            // The enum is unboxed straight from the stored value. The member values must still
            // mean the same thing on the reading side.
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
        /// Заполняет объект сериализации <paramref name="info"/> данными, необходимыми для сериализации экземпляра <see cref="OrderCompoundItem"/>.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The null check runs before any AddValue call, so a missing info object fails fast
            // with nothing partly written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Id comes from the base Entity. The deserialization constructor reads it first,
            // because it has to reach the base constructor.
            info.AddValue("Id", Id);
            // Every reference-typed value added here is serialized as part of the object graph, so
            // the runtime object behind each interface must itself be serializable by the
            // formatter in use.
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
            // The set of keys written here must stay identical to the set read by the private
            // constructor. Adding a property on one side only breaks round-tripping.
            info.AddValue("Waiter", Waiter);
        }

        #endregion

        /// <summary>
        /// Внутренний идентификатор сущности.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
