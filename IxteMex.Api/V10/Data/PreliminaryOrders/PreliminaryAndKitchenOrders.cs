/*
 * Serializable data carriers for preliminary orders, kitchen orders, their cooking items, the
 * components of compound items, and item comments. Each class copies its properties into a
 * SerializationInfo under fixed string keys in GetObjectData, and reads the same keys back in a
 * private constructor that the runtime serialization machinery calls, so the two lists must stay
 * in step. Entity-derived classes pass their Guid to the base constructor before anything else and
 * expose it again through an explicit IEntity.Id. KitchenOrder reaches its items through Items,
 * typed as IKitchenOrderCookingItem. A compound item reaches its components through
 * PrimaryComponent and SecondaryComponent.
 */
namespace IxteMex.Api.V10.Data.PreliminaryOrders {
    /// <summary>
    /// Formatters such as BinaryFormatter reject types without this attribute even when they
    /// implement ISerializable. Only with it do they call GetObjectData and look for the matching
    /// private constructor.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PreliminaryOrder : global::IxteMex.Api.Data.Entity, global::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder, global::System.Runtime.Serialization.ISerializable, global::IxteMex.Api.Data.Common.IEntity {
        /// <summary>
        /// Builds a new order in code. The Guid goes to Entity and is the value later written under
        /// "Id". CreateTime stays DateTime.MinValue and the strings and Products stay null until
        /// set.
        /// </summary>
        public PreliminaryOrder(global::System.Guid id) : base(id) {
        }

        public global::System.DateTime CreateTime { get; set; }
        public string Number { get; set; }
        public string OriginName { get; set; }
        /// <summary>
        /// The internal setter lets only this assembly attach the item list. A fresh order holds
        /// null here until it does, and GetObjectData writes that null as it is.
        /// </summary>
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem> Products { get; internal set; }

        /// <summary>
        /// The formatter calls this private constructor by reflection. "Id" is read inside the
        /// base-call expression because Entity needs it before the body runs. Lookup is by name, so
        /// the order of reads does not matter. Any key GetObjectData did not write makes GetValue
        /// throw SerializationException, so renaming a key breaks reading data stored under the old
        /// name.
        /// </summary>
        private PreliminaryOrder(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base((System.Guid)info.GetValue("Id", typeof(System.Guid))) {
            this.CreateTime = (System.DateTime)info.GetValue("CreateTime", typeof(System.DateTime));
            this.Number = (string)info.GetValue("Number", typeof(string));
            this.OriginName = (string)info.GetValue("OriginName", typeof(string));
            // The formatter restores the list as the concrete type that was written, and the cast
            // only checks that it implements the interface. Objects inside it may not be fully
            // populated while this constructor runs, so only the reference is kept.
            this.Products = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem>)info.GetValue("Products", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem>));
        }

        /// <summary>
        /// Under code access security, this LinkDemand lets only callers granted the
        /// SerializationFormatter permission link to GetObjectData directly. Runtimes without code
        /// access security do not enforce it.
        /// </summary>
        [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            // Failing here, before any write, gives an ArgumentNullException instead of a
            // NullReferenceException from the first AddValue.
            if (info == null) {
                throw new global::System.ArgumentNullException(nameof(info));
            }
            // The order of AddValue calls is free because reads are by name. Each name may be
            // added only once, though, and a second AddValue with the same key throws
            // SerializationException.
            info.AddValue("Id", base.Id);
            info.AddValue("CreateTime", this.CreateTime);
            info.AddValue("Number", this.Number);
            info.AddValue("OriginName", this.OriginName);
            // The list is added as an object reference, so the formatter serializes it and each
            // element as part of the same graph. Every element's runtime type must be serializable
            // as well.
            info.AddValue("Products", Products);
        }

        /// <summary>
        /// The explicit IEntity.Id forwards to Entity.Id, so callers holding this object as IEntity
        /// get the same value that is written under "Id".
        /// </summary>
        global::System.Guid IxteMex.Api.Data.Common.IEntity.Id => base.Id;
    }
}

namespace IxteMex.Api.V10.Data.Kitchen {
    /// <summary>
    /// Unlike PreliminaryOrder, this class also implements IVersionedEntity. Revision travels with
    /// the other fields, so a round trip keeps it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KitchenOrder : global::IxteMex.Api.Data.Entity, global::IxteMex.Api.Data.Kitchen.IKitchenOrder, global::System.Runtime.Serialization.ISerializable, global::IxteMex.Api.Data.Common.IEntity, global::IxteMex.Api.Data.Common.IVersionedEntity {
        public KitchenOrder(global::System.Guid id) : base(id) {
        }

        /// <summary>
        /// This Number is an int, while PreliminaryOrder keeps its Number as a string.
        /// </summary>
        public int Number { get; set; }
        public global::IxteMex.Api.Data.Organization.Sections.ITable Table { get; set; }
        public global::IxteMex.Api.Data.Security.IUser Waiter { get; set; }
        /// <summary>
        /// Both KitchenOrderProductItem and KitchenOrderCompoundItem implement
        /// IKitchenOrderCookingItem, so one list can mix plain and compound items. Code that needs
        /// the specific kind tests for the more specific interface. The internal setter keeps other
        /// assemblies from swapping the list.
        /// </summary>
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> Items { get; internal set; }
        /// <summary>
        /// The base order is held as a Guid rather than an object reference, so serializing this
        /// order does not pull the base order's graph in with it.
        /// </summary>
        public global::System.Guid BaseOrderId { get; set; }
        public global::IxteMex.Api.Data.Organization.IOrderType OrderType { get; set; }
        public bool IsTopCookingPriority { get; set; }
        public int CookingPriority { get; set; }
        public string TabName { get; set; }
        public string OriginName { get; set; }
        public string ExternalNumber { get; set; }
        public global::System.Guid? GroupKitchenOrderId { get; set; }
        public bool IsExternal { get; set; }
        public global::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus ProcessingStatus { get; set; }
        /// <summary>
        /// The dictionary is stored under a single key as an object reference, like the lists. Its
        /// concrete dictionary type and every ExternalDataItem in it must therefore be
        /// serializable.
        /// </summary>
        public global::System.Collections.Generic.IReadOnlyDictionary<string, global::IxteMex.Api.Data.Common.ExternalDataItem> ExternalData { get; set; }
        public int Revision { get; set; }

        /// <summary>
        /// Reads the same 17 keys GetObjectData writes, from "Id" through "Revision". A new
        /// property has to be added on both sides. Once added, this constructor will throw on data
        /// written before the key existed.
        /// </summary>
        private KitchenOrder(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base((global::System.Guid)info.GetValue("Id", typeof(global::System.Guid))) {
            // Value-type reads unbox the object GetValue returns. When the stored type differs
            // from int, GetValue first converts it through the formatter's converter.
            this.Number = (int)info.GetValue("Number", typeof(int));
            // Table, Waiter and OrderType are object references stored inside this order's graph,
            // not looked up by id. An instance shared by several orders in one graph is written
            // once and restored as a shared reference.
            this.Table = (global::IxteMex.Api.Data.Organization.Sections.ITable)info.GetValue("Table", typeof(global::IxteMex.Api.Data.Organization.Sections.ITable));
            this.Waiter = (global::IxteMex.Api.Data.Security.IUser)info.GetValue("Waiter", typeof(global::IxteMex.Api.Data.Security.IUser));
            this.Items = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem>)info.GetValue("Items", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem>));
            this.BaseOrderId = (global::System.Guid)info.GetValue("BaseOrderId", typeof(global::System.Guid));
            this.OrderType = (global::IxteMex.Api.Data.Organization.IOrderType)info.GetValue("OrderType", typeof(global::IxteMex.Api.Data.Organization.IOrderType));
            this.IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
            this.CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
            this.TabName = (string)info.GetValue("TabName", typeof(string));
            this.OriginName = (string)info.GetValue("OriginName", typeof(string));
            this.ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
            // The boxed value of an empty Guid? is null and that of a filled one is a boxed Guid.
            // The cast to Guid? accepts both, so an order with no group id round-trips as null.
            this.GroupKitchenOrderId = (global::System.Guid?)info.GetValue("GroupKitchenOrderId", typeof(global::System.Guid?));
            this.IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            // This enum is KitchenOrderProcessingStatus, the order-level type. The item classes
            // store KitchenOrderItemProcessingStatus under the same key name, and there is no
            // clash because each object writes into its own SerializationInfo.
            this.ProcessingStatus = (global::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus)info.GetValue("ProcessingStatus", typeof(global::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus));
            this.ExternalData = (global::System.Collections.Generic.IReadOnlyDictionary<string, global::IxteMex.Api.Data.Common.ExternalDataItem>)info.GetValue("ExternalData", typeof(global::System.Collections.Generic.IReadOnlyDictionary<string, global::IxteMex.Api.Data.Common.ExternalDataItem>));
            this.Revision = (int)info.GetValue("Revision", typeof(int));
        }

        [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            if (info == null) {
                throw new global::System.ArgumentNullException(nameof(info));
            }
            info.AddValue("Id", base.Id);
            info.AddValue("Number", this.Number);
            info.AddValue("Table", this.Table);
            info.AddValue("Waiter", this.Waiter);
            info.AddValue("Items", Items);
            info.AddValue("BaseOrderId", this.BaseOrderId);
            info.AddValue("OrderType", this.OrderType);
            info.AddValue("IsTopCookingPriority", this.IsTopCookingPriority);
            info.AddValue("CookingPriority", this.CookingPriority);
            info.AddValue("TabName", this.TabName);
            info.AddValue("OriginName", this.OriginName);
            info.AddValue("ExternalNumber", this.ExternalNumber);
            // A null group id is still written under its key rather than skipped, so the
            // constructor always finds "GroupKitchenOrderId".
            info.AddValue("GroupKitchenOrderId", GroupKitchenOrderId);
            info.AddValue("IsExternal", this.IsExternal);
            info.AddValue("ProcessingStatus", ProcessingStatus);
            // A null dictionary is written as null and read back as null. Consumers of a
            // deserialized order therefore cannot assume ExternalData is present.
            info.AddValue("ExternalData", this.ExternalData);
            info.AddValue("Revision", this.Revision);
        }

        global::System.Guid IxteMex.Api.Data.Common.IEntity.Id => base.Id;
    }

    /// <summary>
    /// Implements both IKitchenOrderProductItem and IKitchenOrderCookingItem, so it can sit in
    /// KitchenOrder.Items. From Course through BaseOrderItemId its timing, status, kitchen and
    /// serve fields line up one for one with KitchenOrderCompoundItem's, under the same key names.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KitchenOrderProductItem : global::IxteMex.Api.Data.Entity, global::IxteMex.Api.Data.Kitchen.IKitchenOrderProductItem, global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem, global::System.Runtime.Serialization.ISerializable, global::IxteMex.Api.Data.Common.IEntity {
        /// <summary>
        /// Builds a new item with the given Guid. Collections and references start null, and
        /// PrintTime starts at DateTime.MinValue.
        /// </summary>
        public KitchenOrderProductItem(global::System.Guid id) : base(id) {
        }

        public decimal Amount { get; set; }
        public global::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
        /// <summary>
        /// Modifiers and ZeroAmountModifiersData are separate lists, each written under its own
        /// key. Both have internal setters, so only this assembly attaches them.
        /// </summary>
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> Modifiers { get; internal set; }
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }
        /// <summary>
        /// FoodValue is stored as one object under one key, so its own type decides how its
        /// contents are serialized.
        /// </summary>
        public global::IxteMex.Api.Data.DataTransferObjects.FoodValue FoodValue { get; set; }
        public global::IxteMex.Api.Data.Orders.OrderItemCourse Course { get; set; }
        public bool IsCookingStarted { get; set; }
        /// <summary>
        /// PrintTime is not nullable, so an item that was never given a value serializes as
        /// DateTime.MinValue rather than null. The nullable times below can tell "unset" apart from
        /// any real time.
        /// </summary>
        public global::System.DateTime PrintTime { get; set; }
        /// <summary>
        /// Each nullable time holds null until set, and null is written and read back unchanged.
        /// The four numbered processing times and the complete and serve times are independent
        /// fields, and this class does not check their order.
        /// </summary>
        public global::System.DateTime? EstimatedCookingBeginTime { get; set; }
        public global::System.DateTime? Processing1BeginTime { get; set; }
        public global::System.DateTime? Processing2BeginTime { get; set; }
        public global::System.DateTime? Processing3BeginTime { get; set; }
        public global::System.DateTime? Processing4BeginTime { get; set; }
        public global::System.DateTime? ProcessingCompleteTime { get; set; }
        public global::System.DateTime? ServeTime { get; set; }
        public global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        /// <summary>
        /// CookingTime is a nullable TimeSpan, handled the same way as the nullable times: null in,
        /// null out.
        /// </summary>
        public global::System.TimeSpan? CookingTime { get; set; }
        public global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection Kitchen { get; set; }
        public global::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }
        /// <summary>
        /// Deleted is only a flag. The item object stays where it is and is still serialized with
        /// the rest of the order.
        /// </summary>
        public bool Deleted { get; set; }
        public int ServeGroupNumber { get; set; }
        public global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment Comment { get; set; }
        /// <summary>
        /// The link to the base order item is a Guid, so that item's graph is not written with this
        /// one.
        /// </summary>
        public global::System.Guid BaseOrderItemId { get; set; }

        /// <summary>
        /// Reads 24 keys, from "Id" through "BaseOrderItemId", matching GetObjectData. A missing
        /// key makes GetValue throw SerializationException before the object is complete.
        /// </summary>
        private KitchenOrderProductItem(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base((global::System.Guid)info.GetValue("Id", typeof(global::System.Guid))) {
            this.Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            this.Product = (global::IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Product", typeof(global::IxteMex.Api.Data.Assortment.IProduct));
            this.Modifiers = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem>));
            this.ZeroAmountModifiersData = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData>));
            this.FoodValue = (global::IxteMex.Api.Data.DataTransferObjects.FoodValue)info.GetValue("FoodValue", typeof(global::IxteMex.Api.Data.DataTransferObjects.FoodValue));
            this.Course = (global::IxteMex.Api.Data.Orders.OrderItemCourse)info.GetValue("Course", typeof(global::IxteMex.Api.Data.Orders.OrderItemCourse));
            this.IsCookingStarted = (bool)info.GetValue("IsCookingStarted", typeof(bool));
            this.PrintTime = (global::System.DateTime)info.GetValue("PrintTime", typeof(global::System.DateTime));
            this.EstimatedCookingBeginTime = (global::System.DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(global::System.DateTime?));
            this.Processing1BeginTime = (global::System.DateTime?)info.GetValue("Processing1BeginTime", typeof(global::System.DateTime?));
            this.Processing2BeginTime = (global::System.DateTime?)info.GetValue("Processing2BeginTime", typeof(global::System.DateTime?));
            this.Processing3BeginTime = (global::System.DateTime?)info.GetValue("Processing3BeginTime", typeof(global::System.DateTime?));
            this.Processing4BeginTime = (global::System.DateTime?)info.GetValue("Processing4BeginTime", typeof(global::System.DateTime?));
            this.ProcessingCompleteTime = (global::System.DateTime?)info.GetValue("ProcessingCompleteTime", typeof(global::System.DateTime?));
            this.ServeTime = (global::System.DateTime?)info.GetValue("ServeTime", typeof(global::System.DateTime?));
            // The item-level status enum is cast the same way as the order's, but from the
            // separate KitchenOrderItemProcessingStatus type.
            this.ProcessingStatus = (global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus));
            this.CookingTime = (global::System.TimeSpan?)info.GetValue("CookingTime", typeof(global::System.TimeSpan?));
            this.Kitchen = (global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection)info.GetValue("Kitchen", typeof(global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            this.Size = (global::IxteMex.Api.Data.Assortment.IProductSize)info.GetValue("Size", typeof(global::IxteMex.Api.Data.Assortment.IProductSize));
            this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            this.ServeGroupNumber = (int)info.GetValue("ServeGroupNumber", typeof(int));
            // Comment is a reference read as the IKitchenOrderCookingItemComment interface. Null
            // is written and read back as null, and otherwise the concrete comment object is
            // rebuilt by its own deserialization constructor.
            this.Comment = (global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment)info.GetValue("Comment", typeof(global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment));
            this.BaseOrderItemId = (global::System.Guid)info.GetValue("BaseOrderItemId", typeof(global::System.Guid));
        }

        /// <summary>
        /// Writes the same 24 keys the constructor reads. Changing a key here without changing it
        /// there makes reads of newly written data fail.
        /// </summary>
        [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            if (info == null) {
                throw new global::System.ArgumentNullException(nameof(info));
            }
            info.AddValue("Id", base.Id);
            info.AddValue("Amount", this.Amount);
            info.AddValue("Product", this.Product);
            // Lists are stored by reference, so a null Modifiers list stays null after a round
            // trip rather than becoming empty.
            info.AddValue("Modifiers", Modifiers);
            info.AddValue("ZeroAmountModifiersData", ZeroAmountModifiersData);
            info.AddValue("FoodValue", FoodValue);
            info.AddValue("Course", this.Course);
            info.AddValue("IsCookingStarted", this.IsCookingStarted);
            info.AddValue("PrintTime", this.PrintTime);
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
            info.AddValue("Size", this.Size);
            info.AddValue("Deleted", this.Deleted);
            info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
            info.AddValue("Comment", Comment);
            info.AddValue("BaseOrderItemId", this.BaseOrderItemId);
        }

        global::System.Guid IxteMex.Api.Data.Common.IEntity.Id => base.Id;
    }

    /// <summary>
    /// Built from a Template plus a primary and a secondary component. Each component carries its
    /// own product, amount and modifiers. Modifiers that apply to the whole item live in
    /// CommonModifiers. Like the product item, it implements IKitchenOrderCookingItem and can sit
    /// in KitchenOrder.Items.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KitchenOrderCompoundItem : global::IxteMex.Api.Data.Entity, global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItem, global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem, global::System.Runtime.Serialization.ISerializable, global::IxteMex.Api.Data.Common.IEntity {
        public KitchenOrderCompoundItem(global::System.Guid id) : base(id) {
        }

        public global::IxteMex.Api.Data.Assortment.ICompoundItemTemplate Template { get; set; }
        /// <summary>
        /// The components are typed as the interface, so any serializable implementation, such as
        /// KitchenOrderCompoundItemComponent, can be stored. Each is written under its own key.
        /// </summary>
        public global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent PrimaryComponent { get; set; }
        public global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent SecondaryComponent { get; set; }
        /// <summary>
        /// The key names here are "CommonModifiers" and "ZeroAmountCommonModifiersData", not the
        /// product item's "Modifiers" and "ZeroAmountModifiersData". Code that handles both item
        /// kinds by key must use the right pair.
        /// </summary>
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> CommonModifiers { get; internal set; }
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData> ZeroAmountCommonModifiersData { get; internal set; }
        public global::IxteMex.Api.Data.Orders.OrderItemCourse Course { get; set; }
        public bool IsCookingStarted { get; set; }
        public global::System.DateTime PrintTime { get; set; }
        public global::System.DateTime? EstimatedCookingBeginTime { get; set; }
        public global::System.DateTime? Processing1BeginTime { get; set; }
        public global::System.DateTime? Processing2BeginTime { get; set; }
        public global::System.DateTime? Processing3BeginTime { get; set; }
        public global::System.DateTime? Processing4BeginTime { get; set; }
        public global::System.DateTime? ProcessingCompleteTime { get; set; }
        public global::System.DateTime? ServeTime { get; set; }
        public global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        public global::System.TimeSpan? CookingTime { get; set; }
        public global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection Kitchen { get; set; }
        public global::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }
        public bool Deleted { get; set; }
        public int ServeGroupNumber { get; set; }
        public global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment Comment { get; set; }
        public global::System.Guid BaseOrderItemId { get; set; }

        /// <summary>
        /// Reads 25 keys: "Id", "Template", the two components, the two common modifier lists, and
        /// the same cooking fields the product item uses. It throws SerializationException if any
        /// of them is absent.
        /// </summary>
        private KitchenOrderCompoundItem(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base((global::System.Guid)info.GetValue("Id", typeof(global::System.Guid))) {
            this.Template = (global::IxteMex.Api.Data.Assortment.ICompoundItemTemplate)info.GetValue("Template", typeof(global::IxteMex.Api.Data.Assortment.ICompoundItemTemplate));
            this.PrimaryComponent = (global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent));
            // When SecondaryComponent was null at write time, GetValue returns null here and the
            // cast leaves it null.
            this.SecondaryComponent = (global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent));
            this.CommonModifiers = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem>)info.GetValue("CommonModifiers", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem>));
            this.ZeroAmountCommonModifiersData = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountCommonModifiersData", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData>));
            this.Course = (global::IxteMex.Api.Data.Orders.OrderItemCourse)info.GetValue("Course", typeof(global::IxteMex.Api.Data.Orders.OrderItemCourse));
            this.IsCookingStarted = (bool)info.GetValue("IsCookingStarted", typeof(bool));
            this.PrintTime = (global::System.DateTime)info.GetValue("PrintTime", typeof(global::System.DateTime));
            this.EstimatedCookingBeginTime = (global::System.DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(global::System.DateTime?));
            this.Processing1BeginTime = (global::System.DateTime?)info.GetValue("Processing1BeginTime", typeof(global::System.DateTime?));
            this.Processing2BeginTime = (global::System.DateTime?)info.GetValue("Processing2BeginTime", typeof(global::System.DateTime?));
            this.Processing3BeginTime = (global::System.DateTime?)info.GetValue("Processing3BeginTime", typeof(global::System.DateTime?));
            this.Processing4BeginTime = (global::System.DateTime?)info.GetValue("Processing4BeginTime", typeof(global::System.DateTime?));
            this.ProcessingCompleteTime = (global::System.DateTime?)info.GetValue("ProcessingCompleteTime", typeof(global::System.DateTime?));
            this.ServeTime = (global::System.DateTime?)info.GetValue("ServeTime", typeof(global::System.DateTime?));
            this.ProcessingStatus = (global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus));
            this.CookingTime = (global::System.TimeSpan?)info.GetValue("CookingTime", typeof(global::System.TimeSpan?));
            this.Kitchen = (global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection)info.GetValue("Kitchen", typeof(global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            this.Size = (global::IxteMex.Api.Data.Assortment.IProductSize)info.GetValue("Size", typeof(global::IxteMex.Api.Data.Assortment.IProductSize));
            this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            this.ServeGroupNumber = (int)info.GetValue("ServeGroupNumber", typeof(int));
            this.Comment = (global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment)info.GetValue("Comment", typeof(global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment));
            this.BaseOrderItemId = (global::System.Guid)info.GetValue("BaseOrderItemId", typeof(global::System.Guid));
        }

        /// <summary>
        /// Writes the 25 keys matching the constructor. Values are added as they stand, nulls
        /// included, so every key is always present for the read side.
        /// </summary>
        [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            if (info == null) {
                throw new global::System.ArgumentNullException(nameof(info));
            }
            info.AddValue("Id", base.Id);
            info.AddValue("Template", this.Template);
            info.AddValue("PrimaryComponent", this.PrimaryComponent);
            info.AddValue("SecondaryComponent", this.SecondaryComponent);
            info.AddValue("CommonModifiers", CommonModifiers);
            info.AddValue("ZeroAmountCommonModifiersData", ZeroAmountCommonModifiersData);
            info.AddValue("Course", this.Course);
            info.AddValue("IsCookingStarted", this.IsCookingStarted);
            info.AddValue("PrintTime", this.PrintTime);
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
            info.AddValue("Size", this.Size);
            info.AddValue("Deleted", this.Deleted);
            info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
            info.AddValue("Comment", Comment);
            info.AddValue("BaseOrderItemId", this.BaseOrderItemId);
        }

        global::System.Guid IxteMex.Api.Data.Common.IEntity.Id => base.Id;
    }

    /// <summary>
    /// Does not implement IKitchenOrderCookingItem, so it cannot stand in KitchenOrder.Items by
    /// itself. It holds no timing, status or kitchen data. Those live on the compound item that
    /// owns it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KitchenOrderCompoundItemComponent : global::IxteMex.Api.Data.Entity, global::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent, global::System.Runtime.Serialization.ISerializable, global::IxteMex.Api.Data.Common.IEntity {
        public KitchenOrderCompoundItemComponent(global::System.Guid id) : base(id) {
        }

        /// <summary>
        /// Holds the same kinds of data as a product item, but only the five fields read and
        /// written below along with "Id".
        /// </summary>
        public global::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
        public decimal Amount { get; set; }
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> Modifiers { get; internal set; }
        public global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }
        public global::IxteMex.Api.Data.DataTransferObjects.FoodValue FoodValue { get; set; }

        /// <summary>
        /// Reads "Id" plus five keys. Component data written by an older layout with other key
        /// names would make GetValue throw.
        /// </summary>
        private KitchenOrderCompoundItemComponent(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base((global::System.Guid)info.GetValue("Id", typeof(global::System.Guid))) {
            this.Product = (global::IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Product", typeof(global::IxteMex.Api.Data.Assortment.IProduct));
            this.Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            this.Modifiers = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem>));
            this.ZeroAmountModifiersData = (global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData>));
            this.FoodValue = (global::IxteMex.Api.Data.DataTransferObjects.FoodValue)info.GetValue("FoodValue", typeof(global::IxteMex.Api.Data.DataTransferObjects.FoodValue));
        }

        /// <summary>
        /// Writes the same six keys the constructor reads. The two modifier lists and FoodValue are
        /// stored by reference.
        /// </summary>
        [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            if (info == null) {
                throw new global::System.ArgumentNullException(nameof(info));
            }
            info.AddValue("Id", base.Id);
            info.AddValue("Product", this.Product);
            info.AddValue("Amount", this.Amount);
            info.AddValue("Modifiers", Modifiers);
            info.AddValue("ZeroAmountModifiersData", ZeroAmountModifiersData);
            info.AddValue("FoodValue", FoodValue);
        }

        global::System.Guid IxteMex.Api.Data.Common.IEntity.Id => base.Id;
    }

    /// <summary>
    /// Not an Entity and has no Id, so the explicit IEntity mapping used by the other classes is
    /// absent. Only the two keys "Comment" and "Deleted" are written and read.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KitchenOrderCookingItemComment : global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment, global::System.Runtime.Serialization.ISerializable {
        /// <summary>
        /// The public parameterless constructor leaves Comment null and Deleted false until the
        /// caller sets them.
        /// </summary>
        public KitchenOrderCookingItemComment() {
        }

        public string Comment { get; set; }
        /// <summary>
        /// This Deleted flag belongs to the comment alone. It is stored apart from the owning
        /// item's Deleted, so either can be set without the other.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// With no base class taking an id, this constructor just reads the two keys. As elsewhere,
        /// a missing key throws SerializationException.
        /// </summary>
        private KitchenOrderCookingItemComment(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            this.Comment = (string)info.GetValue("Comment", typeof(string));
            this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));
        }

        [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            if (info == null) {
                throw new global::System.ArgumentNullException(nameof(info));
            }
            // A null Comment string is written as null and comes back as null, not as an empty
            // string.
            info.AddValue("Comment", Comment);
            info.AddValue("Deleted", this.Deleted);
        }
    }
}
