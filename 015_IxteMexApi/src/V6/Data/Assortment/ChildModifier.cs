/*
 * Carries one product reference, four integer amounts and two flags, and makes them survive
 * serialization through ISerializable. A formatter calls GetObjectData to write each property
 * under its own name. It later calls the private constructor to read them back by the same names,
 * so the two key lists must stay in step.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class ChildModifier : IChildModifier, ISerializable
    {
        /// <summary>
        /// Leaves every property at its default until the caller sets it: false for the flags, null
        /// for Product and zero for the amounts.
        /// </summary>
        public ChildModifier()
        {
        }

        /// <summary>
        /// The formatter calls this constructor on deserialization. GetValue looks up each key by
        /// name, so the read order need not match the write order, but a key missing from the
        /// stream throws a SerializationException.
        /// </summary>
        private ChildModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct) info.GetValue("Product", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool) info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        /// <summary>
        /// The link demand requires the immediate caller to hold the serialization-formatter
        /// permission under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }
    }
}
