/*
 * Holds the fixed settings of a simple modifier: its product, its minimum, maximum, default and
 * free-of-charge amounts, a flag for independence from the parent's amount, and a menu index.
 * Values set through properties round-trip through runtime serialization. GetObjectData and the
 * private constructor use the same seven keys, and order does not matter because values are looked
 * up by name.
 */
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Фиксированный простой модификатор
    /// </summary>
    [Serializable]
    internal sealed class FixedSimpleModifier : IFixedSimpleModifier, ISerializable
    {
        public FixedSimpleModifier()
        {
        }

        /// <summary>
        /// Stored as its runtime type, so that type must be serializable.
        /// </summary>
        public IProduct Product { get; set; }

        public int MinimumAmount { get; set; }

        /// <summary>
        /// The amounts are plain ints with no range check, so negative or inverted limits pass
        /// through unchanged.
        /// </summary>
        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public int MenuIndex { get; set; }

        #region Serialization

        /// <summary>
        /// Each integer is read back as Int32. If a stream holds another type under one of these
        /// keys, GetValue converts it through the formatter converter.
        /// </summary>
        private FixedSimpleModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            MinimumAmount = (Int32)info.GetValue("MinimumAmount", typeof(Int32));
            MaximumAmount = (Int32)info.GetValue("MaximumAmount", typeof(Int32));
            DefaultAmount = (Int32)info.GetValue("DefaultAmount", typeof(Int32));
            FreeOfChargeAmount = (Int32)info.GetValue("FreeOfChargeAmount", typeof(Int32));
            AmountIndependentOfParentAmount = (Boolean)info.GetValue("AmountIndependentOfParentAmount", typeof(Boolean));
            MenuIndex = (Int32)info.GetValue("MenuIndex", typeof(Int32));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Guards against a null info before writing any values.
            if (info == null)
                throw new ArgumentNullException("info");

            // Adding a property means adding its key both here and in the private constructor, or
            // the value is lost on a round trip.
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
}
