/*
 * Holds one product with minimum, maximum, default and free amounts and a flag for independence
 * from the parent amount, and round-trips them through ISerializable. Its keys are those of
 * ChildModifier without HideIfDefaultAmount. The writer and the private constructor must agree on
 * each key name and value type.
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
    internal sealed class SimpleModifier : ISimpleModifier, ISerializable
    {
        public SimpleModifier()
        {
        }

        /// <summary>
        /// Each value is unboxed to its exact type. A missing key throws instead of defaulting to
        /// false or zero.
        /// </summary>
        private SimpleModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct) info.GetValue("Product", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof(int));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        /// <summary>
        /// The null check comes first, so a bad call fails with an argument error before any value
        /// is added.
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
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }
    }
}
