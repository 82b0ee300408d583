/*
 * Holds the fixed settings of one simple modifier: its product, its minimum, maximum, default and
 * free-of-charge amounts, whether the amount is independent of the parent amount, and a menu
 * position. Custom serialization writes each of the seven properties under its own name in
 * GetObjectData, and the private constructor reads them back by name.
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
	sealed class FixedSimpleModifier : IFixedSimpleModifier, ISerializable, ISimpleModifierBase
    {
        public IProduct Product { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        /// <summary>
        /// MenuIndex is serialized like the amounts. It is the one property this type has beyond
        /// those it shares with FixedChildModifier, which has HideIfDefaultAmount in its place.
        /// </summary>
        public int MenuIndex { get; set; }


        public FixedSimpleModifier()
        {
        }

        /// <summary>
        /// Keys are matched by name, so reading them in a different order from GetObjectData is
        /// harmless. Only the spelling and the type must agree.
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

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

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
