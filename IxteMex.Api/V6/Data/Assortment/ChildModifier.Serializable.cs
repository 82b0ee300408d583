/*
 * Holds one child modifier's settings behind IChildModifier: a product reference, an
 * amount-independence flag, a hide flag and four int amounts. GetObjectData writes these seven
 * values under string keys, and the private constructor reads the same keys back. The two methods
 * must stay in step whenever a property changes.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class ChildModifier : IChildModifier, ISerializable 
    {
        /// <summary>
        /// Leaves Product null, both flags false and all four amounts at zero.
        /// </summary>
        public ChildModifier()
        {
        }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        /// <summary>
        /// No code here ties MinimumAmount, DefaultAmount and MaximumAmount together. A minimum of
        /// 3 with a maximum of 1 is stored and restored unchanged.
        /// </summary>
        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Lookups are by name, so the order of the reads differs freely from the writes, but every
        /// name must match its AddValue key exactly.
        /// </summary>
        private ChildModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            // Product is a reference, so the formatter serializes the product object in the same
            // graph.
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }
    }
}
