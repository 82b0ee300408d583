/*
 * Carries the settings of a fixed child modifier for the V10 IFixedChildModifier contract: a
 * product, its default, minimum, maximum and free-of-charge amounts, and two flags.
 * FixedGroupModifier keeps objects of this interface in its Items list, so serializing a group
 * also serializes its children. Serialization is explicit: GetObjectData writes seven named
 * values, and the private constructor reads the same seven names back.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;

using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Фиксированный дочерний модификатор
    /// </summary>
    [Serializable]
    internal sealed class FixedChildModifier : IFixedChildModifier, ISerializable
    {
        public FixedChildModifier() { }

        public IProduct Product { get; set; }

        /// <summary>
        /// The amounts are plain ints, and this class checks no relation between them, such as
        /// MinimumAmount not exceeding MaximumAmount or DefaultAmount lying between the two.
        /// </summary>
        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }


        #region Serialization & Deserialization
        
        /// <summary>
        /// All seven names must be present, because GetValue throws SerializationException for a
        /// missing one. The casts to int and bool also need stored values of those types, or values
        /// the formatter's converter can turn into them.
        /// </summary>
        private FixedChildModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
        }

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
}
