/*
 * Holds one child modifier of a product (a product reference, default, minimum, maximum and
 * free-of-charge amounts, and two flags) and lets it pass through .NET formatter serialization.
 * GetObjectData writes each property under a fixed string key, and the private constructor reads
 * the same keys back. Those keys, not the order of the calls, form the stored format.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    /// <summary>
    /// Both parts are needed: [Serializable] lets a formatter accept the type, and ISerializable
    /// makes it call GetObjectData and the private constructor instead of copying fields.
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

        /// <summary>
        /// The setters accept any int, and nothing here keeps MinimumAmount at or below
        /// DefaultAmount or MaximumAmount, so callers must keep these bounds consistent.
        /// </summary>
        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// The formatter calls this, not other code. GetValue throws SerializationException when a
        /// key is absent, so stored data that lacks any of these seven entries cannot be read back.
        /// </summary>
        private ChildModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            // Product is whatever object the formatter rebuilt for this key, and it is null if
            // null was written.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        /// <summary>
        /// LinkDemand requires the direct caller to hold the serialization-formatter permission
        /// under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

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
