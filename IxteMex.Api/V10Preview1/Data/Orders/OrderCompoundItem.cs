/*
 * Holds the order data for a compound menu item in plain property bags: the item itself, its
 * components, the fixed simple, group and child modifier descriptions, and modifier items. Each of
 * the six classes implements ISerializable by hand. GetObjectData writes every property under a
 * string key, and a private constructor reads the same keys back, so a key renamed on one side
 * breaks the round trip. The three classes that derive from Entity also write Id, and their
 * constructors read it first to pass it to the base constructor. The compound item holds
 * components and modifier lists typed by interfaces that the other classes here implement, so one
 * item serializes as a graph.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// A compound order item. It has a template, a primary and a secondary component, shared
    /// modifiers and four lists of available modifiers, plus the cooking, guest, waiter and
    /// deletion state. It implements the compound, cooking and root item interfaces together with
    /// their stub counterparts, so one object can be handed out through any of those views.
    /// </summary>
    [Serializable]
    internal sealed class OrderCompoundItem :
        Entity,
        IOrderCompoundItem,
        IOrderCookingItem,
        IOrderRootItem,
        ISerializable,
        IEntity,
        IOrderRootItemStub,
        IOrderCookingItemStub,
        IOrderCompoundItemStub
    {
        /// <summary>
        /// Takes only the identity, which is stored by Entity. Every other property starts at its
        /// default (null, zero or false) until callers assign it.
        /// </summary>
        public OrderCompoundItem(Guid id)
            :
                base(id)
        {
        }

        #region IOrderCompoundItem Members

        public ICompoundItemTemplate Template { get; set; }

        /// <summary>
        /// The primary and secondary components are independent settable references, and nothing
        /// here requires either to be non-null.
        /// </summary>
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }

        public IOrderCompoundItemComponent SecondaryComponent { get; set; }

        /// <summary>
        /// The list properties have internal setters, so code outside this assembly can read them
        /// through the interfaces but cannot replace them. Until assigned, they are null rather
        /// than empty.
        /// </summary>
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; internal set; }

        /// <summary>
        /// The four Available lists are stored as given. Nothing in this class checks them against
        /// CommonModifiers or the components' modifiers.
        /// </summary>
        public IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; internal set; }

        public IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; internal set; }

        #endregion

        #region IOrderCookingItem Members

        /// <summary>
        /// Amount is a decimal, so fractional quantities are stored exactly, with no rounding here.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// The cooking and serve times are nullable, and null survives serialization unchanged,
        /// because a boxed empty nullable is written as null and read back as null.
        /// </summary>
        public DateTime? CookingStartTime { get; set; }

        public DateTime? CookingFinishTime { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public DateTime? ServeTime { get; set; }

        public IOrderCookingItemComment Comment { get; set; }

        public OrderItemCourse Course { get; set; }

        public IProductSize Size { get; set; }

        public IRestaurantSection Kitchen
        {
            get;
            set;
        }

        public IOrderGuestItem Guest { get; set; }

        public DateTime? PrintTime { get; set; }

        public OrderItemStatus Status { get; set; }

        /// <summary>
        /// Deleted and DeletionMethod are set separately. Nothing here keeps them consistent, so
        /// callers must set both.
        /// </summary>
        public bool Deleted { get; set; }

        #endregion

        #region IOrderRootItem Members

        public IDeletionMethod DeletionMethod { get; set; }

        public IUser Waiter { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor, called by the formatter. Id is read inside the base call
        /// because Entity takes it as a constructor argument. GetValue looks each key up by name
        /// and throws SerializationException if a key is absent, so a payload written without any
        /// one of these keys cannot be read.
        /// </summary>
        private OrderCompoundItem(SerializationInfo info, StreamingContext context)
            :
                base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Reads are by key, not by position, so the order of these assignments need not match
            // the order of the AddValue calls.
            Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
            PrimaryComponent = (IOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IOrderCompoundItemComponent));
            SecondaryComponent = (IOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IOrderCompoundItemComponent));
            CommonModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            AvailableCommonSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableCommonSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableCommonGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableCommonGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            AvailableComponentSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableComponentSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
            AvailableComponentGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableComponentGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
            // Non-nullable value types are unboxed directly. This works because GetObjectData
            // always stores a value under these keys, never null.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            // Requesting typeof(DateTime?) lets a stored null come back as null instead of failing
            // to unbox.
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

        /// <summary>
        /// Under code access security, the LinkDemand requires the immediate caller to hold the
        /// serialization formatter permission before it can link to this method.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Fails fast on a missing info before any value is written.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Id is written alongside the other keys because the constructor above reads it to
            // rebuild the base Entity.
            info.AddValue("Id", Id);
            // Reference-typed values are added as objects, so the formatter serializes whatever
            // they point to as part of the same graph. Those objects must be serializable
            // themselves, or writing fails.
            info.AddValue("Template", Template);
            info.AddValue("PrimaryComponent", PrimaryComponent);
            info.AddValue("SecondaryComponent", SecondaryComponent);
            info.AddValue("CommonModifiers", CommonModifiers);
            info.AddValue("AvailableCommonSimpleModifiers", AvailableCommonSimpleModifiers);
            info.AddValue("AvailableCommonGroupModifiers", AvailableCommonGroupModifiers);
            info.AddValue("AvailableComponentSimpleModifiers", AvailableComponentSimpleModifiers);
            info.AddValue("AvailableComponentGroupModifiers", AvailableComponentGroupModifiers);
            info.AddValue("Amount", Amount);
            // DateTime? has no AddValue overload of its own, so it goes through the object
            // overload. A value is boxed as its DateTime, and an empty one is stored as null.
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

        #region IEntity Members

        /// <summary>
        /// An explicit implementation that returns the Id inherited from Entity. It satisfies the
        /// IEntity interface, which is listed again here, without declaring a second identity.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }

    /// <summary>
    /// One component of a compound item. It carries a product, an optional custom name, price, cost
    /// and tax figures, its own modifier list and food values. Like the item, it derives from
    /// Entity and serializes its Id with its properties.
    /// </summary>
    [Serializable]
    internal sealed class OrderCompoundItemComponent :
        Entity,
        IOrderCompoundItemComponent,
        ISerializable,
        IEntity,
        IOrderCompoundItemComponentStub
    {
        public OrderCompoundItemComponent(Guid id)
            :
                base(id)
        {
        }

        #region IOrderCompoundItemComponent Members

        public IProduct Product { get; set; }

        /// <summary>
        /// ProductCustomName is an ordinary nullable string, and null round-trips as null.
        /// </summary>
        public string ProductCustomName { get; set; }

        /// <summary>
        /// Price, Cost, ResultSum and the tax values are stored exactly as assigned. Nothing in
        /// this class computes ResultSum or VatSum from the other figures.
        /// </summary>
        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Cost { get; set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// TaxPercent and VatSum are nullable, so "no tax value" is kept distinct from zero.
        /// </summary>
        public decimal? TaxPercent { get; set; }

        public decimal? VatSum { get; set; }

        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        public IReadOnlyList<IOrderModifierItem> Modifiers { get; internal set; }

        public FoodValue FoodValue { get; set; }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Mirrors GetObjectData key for key. The Id is read first for the base constructor, and
        /// any missing key makes construction throw.
        /// </summary>
        private OrderCompoundItemComponent(SerializationInfo info, StreamingContext context)
            :
                base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            // Nullable decimals are requested with typeof(decimal?) so that a stored null comes
            // back as null.
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            // The stored object must be castable to IReadOnlyList of ILocalTaxInfo, or reading
            // fails. A null list is read back as null.
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            Modifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
        }

        /// <summary>
        /// Same permission demand and key set as the constructor above. Adding a property means
        /// adding it in both places under the same key.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // The Id key is required by the deserialization constructor's base call.
            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("Price", Price);
            info.AddValue("IsPricePredefined", IsPricePredefined);
            info.AddValue("Cost", Cost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("LocalTaxes", LocalTaxes);
            info.AddValue("Modifiers", Modifiers);
            info.AddValue("FoodValue", FoodValue);
        }
        #endregion

        #region IEntity Members

        /// <summary>
        /// Returns the Entity identity through the IEntity interface.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }

    /// <summary>
    /// Describes one fixed simple modifier: the product, the allowed amount range, the default
    /// amount and free amount, and its position in the menu. It does not derive from Entity, so it
    /// has no Id, and none is serialized.
    /// </summary>
    [Serializable]
    internal sealed class FixedSimpleModifier :
        IFixedSimpleModifier,
        ISerializable
    {
        /// <summary>
        /// The public parameterless constructor lets callers build an instance and fill it through
        /// the setters.
        /// </summary>
        public FixedSimpleModifier() { }

        #region ISimpleModifierBase Members

        public IProduct Product { get; set; }

        /// <summary>
        /// The amount bounds are plain ints with no validation here, so nothing enforces
        /// MinimumAmount ≤ DefaultAmount ≤ MaximumAmount or non-negative values.
        /// </summary>
        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        #endregion

        #region IFixedSimpleModifier Members

        public int MenuIndex { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// With no access modifier this constructor is private, but the formatter can still find
        /// and call it during deserialization. It reads exactly the seven keys written below.
        /// </summary>
        FixedSimpleModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        /// <summary>
        /// The key names here must match the constructor above, because values are matched by name,
        /// not by order.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Product is added as an object, so the referenced product is written into the same
            // graph.
            info.AddValue("Product", Product);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("MenuIndex", MenuIndex);
        }
        #endregion
    }

    /// <summary>
    /// Describes a fixed group modifier: a product group, its child modifiers and the allowed total
    /// amount range. Like the simple modifier, it carries no identity.
    /// </summary>
    [Serializable]
    internal sealed class FixedGroupModifier :
        IFixedGroupModifier,
        ISerializable
    {
        public FixedGroupModifier() { }

        #region IFixedGroupModifier Members

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Items has an internal setter, so only this assembly can assign the child list. It stays
        /// null until then.
        /// </summary>
        public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }

        /// <summary>
        /// MinimumAmount and MaximumAmount are stored without any check against each other or
        /// against the Items list.
        /// </summary>
        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Private deserialization constructor. It reads the four keys that GetObjectData writes,
        /// and the Items value must be castable to the child modifier list type.
        /// </summary>
        FixedGroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            Items = (IReadOnlyList<IFixedChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IFixedChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // The Items list is written as an object, so each child modifier in it is serialized
            // as part of the graph.
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }
        #endregion
    }

    /// <summary>
    /// Describes one child modifier inside a group. It has the same amount fields as a simple
    /// modifier, plus HideIfDefaultAmount, and no menu index or identity.
    /// </summary>
    [Serializable]
    internal sealed class FixedChildModifier :
        IFixedChildModifier,
        ISerializable
    {
        public FixedChildModifier() { }

        #region IChildModifierBase Members

        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        /// <summary>
        /// HideIfDefaultAmount is only stored and serialized here. Nothing in this class acts on
        /// it.
        /// </summary>
        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Private deserialization constructor. It reads the seven keys written below, and any key
        /// that is absent makes it throw.
        /// </summary>
        FixedChildModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
        }

        /// <summary>
        /// Writes the same seven keys that the constructor reads, with value types going through
        /// their typed AddValue overloads.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }
        #endregion
    }

    /// <summary>
    /// A modifier item as it appears on an order. It has a product and product group, amounts,
    /// prices, taxes, deletion state, kitchen, food values, a commodity mark and identifier codes.
    /// It derives from Entity, and both the compound item's common modifiers and each component's
    /// modifiers are typed by the interface it implements.
    /// </summary>
    [Serializable]
    internal sealed class OrderModifierItem :
        Entity,
        IOrderModifierItem,
        ISerializable,
        IEntity,
        IOrderModifierItemStub
    {
        /// <summary>
        /// Only the identity is set here. Amounts, prices and lists stay at their defaults until
        /// assigned.
        /// </summary>
        public OrderModifierItem(Guid id)
            :
                base(id)
        {
        }

        #region IOrderModifierItem Members

        public IProduct Product { get; set; }

        public string ProductCustomName { get; set; }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Amount and PayableAmount are separate stored values. For example, setting Amount to 3
        /// leaves PayableAmount at whatever it held, because nothing here derives one from the
        /// other.
        /// </summary>
        public decimal Amount { get; set; }

        public decimal PayableAmount { get; set; }

        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Cost { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? TaxPercent { get; set; }

        public decimal? VatSum { get; set; }

        /// <summary>
        /// LocalTaxes and Codes have internal setters, so only this assembly can replace these
        /// lists.
        /// </summary>
        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IRestaurantSection Kitchen
        {
            get;
            set;
        }

        public bool IsSeparate { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public FoodValue FoodValue { get; set; }

        public string CommodityMark
        {
            get;
            set;
        }

        /// <summary>
        /// Codes is a list of lists, so each inner list can hold several identifier codes. Either
        /// level may be null if it is never assigned.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Mirrors GetObjectData. The Id goes to the base constructor, and then each property is
        /// read by key, so a payload missing, say, the Codes key makes GetValue throw and the
        /// object is not built.
        /// </summary>
        private OrderModifierItem(SerializationInfo info, StreamingContext context)
            :
                base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            PayableAmount = (decimal)info.GetValue("PayableAmount", typeof(decimal));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            CommodityMark = (string)info.GetValue("CommodityMark", typeof(string));
            // The nested list stored under Codes must be castable to the nested read-only list
            // type. Otherwise reading fails.
            Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
        }

        /// <summary>
        /// The permission demand and key set match the constructor above, so every key written here
        /// must be read there under the same name.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Id is written first only by convention. What matters is that the key exists for the
            // constructor's base call.
            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Amount", Amount);
            info.AddValue("PayableAmount", PayableAmount);
            info.AddValue("Price", Price);
            info.AddValue("IsPricePredefined", IsPricePredefined);
            info.AddValue("Cost", Cost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("LocalTaxes", LocalTaxes);
            info.AddValue("Deleted", Deleted);
            info.AddValue("DeletionMethod", DeletionMethod);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("IsSeparate", IsSeparate);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("FoodValue", FoodValue);
            info.AddValue("CommodityMark", CommodityMark);
            info.AddValue("Codes", Codes);
        }
        #endregion

        #region IEntity Members

        /// <summary>
        /// Exposes the Entity identity through IEntity, matching the other two Entity-derived
        /// classes.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
