extern alias IxteMexApiV6;
namespace IxteMex.Api.V6.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMexApiV6::IxteMex.Api.Data.Assortment;
    using IxteMexApiV6::IxteMex.Api.Data.Orders;

    /// <summary>
    /// One choice inside a group modifier, restored by value with no identity of its own.
    /// </summary>
    [Serializable]
    internal sealed class FixedChildModifier : IFixedChildModifier
    {
        public FixedChildModifier()
        {
        }

        #region IFixedChildModifier Members

        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        /// <summary>
        /// Stored alongside DefaultAmount and transported with it; nothing here acts on the flag.
        /// </summary>
        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Only carried across processes; no logic here reads it.
        /// </summary>
        public bool AmountIndependentOfParentAmount { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Fields are looked up by name, so reordering these lines is harmless but renaming a key
        /// is not.
        /// </summary>
        private FixedChildModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue( "Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue( "DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue( "HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue( "MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue( "MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue( "FreeOfChargeAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool)info.GetValue( "AmountIndependentOfParentAmount", typeof(bool));
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            // Each AddValue key must keep its counterpart in the constructor above.
            info.AddValue( "Product", Product);
            info.AddValue( "DefaultAmount", DefaultAmount);
            info.AddValue( "HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue( "MinimumAmount", MinimumAmount);
            info.AddValue( "MaximumAmount", MaximumAmount);
            info.AddValue( "FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }

        #endregion
    }
}
