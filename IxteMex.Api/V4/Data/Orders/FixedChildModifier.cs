/*
 * Describes a product attached as a fixed child modifier, with default, minimum and maximum
 * amounts and two flags, and serializes it by hand. GetObjectData writes all six properties under
 * named keys, and the private constructor reads the same keys, so renaming one side alone breaks a
 * round trip. It has no Id and does not derive from Entity.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class FixedChildModifier : IFixedChildModifier, ISerializable
    {
        public FixedChildModifier() { }

        public IProduct Product { get; set; }

        /// <summary>
        /// The amounts are plain ints that round-trip unchanged. For example, DefaultAmount 2 with
        /// MinimumAmount 0 and MaximumAmount 5 is written and read back as 2, 0 and 5.
        /// </summary>
        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private FixedChildModifier(SerializationInfo info, StreamingContext context)
        {
            // Product is written as an object reference, so a null product is stored as null and
            // read back as null.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }
    }
}
