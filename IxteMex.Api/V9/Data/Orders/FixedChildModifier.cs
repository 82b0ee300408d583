/*
 * Holds the fixed settings of one child modifier (a product with default, minimum, maximum and
 * free-of-charge amounts, plus two flags) and carries them through custom ISerializable
 * serialization. GetObjectData writes each property under a string key, and the private
 * constructor reads the same keys back. The two lists of keys must therefore stay matched. A key
 * that is written but not read is dropped, and a key that is read but never written makes GetValue
 * throw a SerializationException.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
	sealed class FixedChildModifier : IFixedChildModifier, ISerializable, IChildModifierBase
    {
        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }


        public FixedChildModifier()
        {
        }

        /// <summary>
        /// The formatter calls this constructor during deserialization, not ordinary code. Each
        /// GetValue is cast to the exact type that was written, so changing a property's type needs
        /// the same change in GetObjectData.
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

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info would fail at the first AddValue anyway. Checking here makes the
            // exception name the argument.
            if (info == null)
                throw new ArgumentNullException("info");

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
