/*
 * Holds the settings of a fixed simple modifier for the V10 IFixedSimpleModifier contract: a
 * product, its minimum, maximum, default and free-of-charge amounts, a flag about the parent
 * amount, and a menu position. Compared with FixedChildModifier it adds MenuIndex and has no
 * HideIfDefaultAmount flag. GetObjectData and the private serialization constructor share seven
 * string names, and renaming or dropping one on either side breaks the reading of data already
 * written.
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
    /// Фиксированный простой модификатор
    /// </summary>
    [Serializable]
    internal sealed class FixedSimpleModifier : IFixedSimpleModifier, ISerializable
    {
        public FixedSimpleModifier() { }

        public IProduct Product { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        /// <summary>
        /// MenuIndex is an ordinary int, and this class checks no bounds on it.
        /// </summary>
        public int MenuIndex { get; set; }


        #region Serialization & Deserialization
        
        /// <summary>
        /// Runs instead of the public constructor during deserialization and fills each property
        /// from its named entry; a missing entry makes GetValue throw SerializationException.
        /// </summary>
        private FixedSimpleModifier(SerializationInfo info, StreamingContext context)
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
        /// A null info is rejected with ArgumentNullException before anything is written.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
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
