extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Refers to a Product and a ProductGroup side by side. Nothing here requires one of them to be
    /// set or forbids both, and either may round-trip as null.
    /// </summary>
    [Serializable]
    internal sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable
    {
        public TemplatedModifierParams()
        {
        }

        public IProduct Product { get; set; }

        public IProductGroup ProductGroup { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Null on MinimumAmount and MaximumAmount stays distinct from zero. For example, null and
        /// 5 are written as null and a boxed 5, and read back as null and 5 through the int? casts.
        /// </summary>
        public int? MinimumAmount { get; set; }

        public int? MaximumAmount { get; set; }

        private TemplatedModifierParams(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            // The nullable casts let a stored null come back as null; unboxing that null into a
            // plain int would throw instead.
            MinimumAmount = (int?)info.GetValue("MinimumAmount", typeof(int?));
            MaximumAmount = (int?)info.GetValue("MaximumAmount", typeof(int?));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check runs before any AddValue, so a null info fails with
            // ArgumentNullException and nothing is written.
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Product", Product);
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }

        #endregion
    }

    /// <summary>
    /// Unlike TemplatedModifierParams, its limits are plain ints, so an unset limit is written as
    /// 0. It also adds AmountIndependentOfParentAmount and MenuIndex.
    /// </summary>
    [Serializable]
    internal sealed class SimpleModifier : ISimpleModifier, ISerializable
    {
        public SimpleModifier()
        {
        }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        /// <summary>
        /// No rule ties the amounts together here: Minimum 5, Maximum 3 and Default 1 are stored
        /// and restored unchanged.
        /// </summary>
        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public int MenuIndex { get; set; }

        /// <summary>
        /// Every key must exist in info. A bool or int key that is absent makes GetValue throw
        /// SerializationException, so renaming a key on one side only breaks reading.
        /// </summary>
        private SimpleModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct) info.GetValue("Product", typeof(IProduct));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof(int));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof(int));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MenuIndex", MenuIndex);
        }

        #endregion
    }

    /// <summary>
    /// Groups child modifiers under one ProductGroup. It has its own MinimumAmount, MaximumAmount
    /// and FreeOfChargeAmount, but no DefaultAmount.
    /// </summary>
    [Serializable]
    internal sealed class GroupModifier : IGroupModifier, ISerializable
    {
        public GroupModifier()
        {
        }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Only code in this assembly can replace the list; the deserialization constructor sets it
        /// directly.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public int MenuIndex { get; set; }

        private GroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // The list comes back as whatever concrete list type was serialized, cast to the
            // interface, and a null Items is restored as null. Objects handed out by GetValue
            // inside a deserialization constructor may not yet have finished their own
            // deserialization, so the children are only stored here, not inspected.
            Items = (System.Collections.Generic.IReadOnlyList<IChildModifier>)info.GetValue("Items", typeof(System.Collections.Generic.IReadOnlyList<IChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("ProductGroup", ProductGroup);
            // The list is added as one object, so the formatter serializes its elements along with
            // it.
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MenuIndex", MenuIndex);
        }

        #endregion
    }

    /// <summary>
    /// An entry of GroupModifier.Items. Besides the per-product amounts it carries
    /// HideIfDefaultAmount, which this class only stores.
    /// </summary>
    [Serializable]
    internal sealed class ChildModifier : IChildModifier, ISerializable
    {
        public ChildModifier()
        {
        }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        private ChildModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct) info.GetValue("Product", typeof(IProduct));
            // Values are looked up by key, so read order need not match write order; only the
            // names must agree.
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool) info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }

        #endregion
    }
}
