/*
 * Holds the parameters for a templated modifier behind ITemplatedModifierParams: a product, a
 * product group, two required amounts and two optional ones. GetObjectData writes six keyed
 * values, and the private constructor restores them. The nullable minimum and maximum keep the
 * difference between "not set" and zero.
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
    internal sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable 
    {
        /// <summary>
        /// Leaves both references and both optional bounds null, and the two required amounts at
        /// zero.
        /// </summary>
        public TemplatedModifierParams()
        {
        }

        public IProduct Product { get; set; }

        public IProductGroup ProductGroup { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// MinimumAmount and MaximumAmount are int?, so null means no bound, unlike the plain ints
        /// of the other modifier types.
        /// </summary>
        public int? MinimumAmount { get; set; }

        public int? MaximumAmount { get; set; }

        private TemplatedModifierParams(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            // A null bound is stored as a null entry, and GetValue with typeof(int?) returns null,
            // which casts back to an empty int?. A stored 5 comes back as 5.
            MinimumAmount = (int?)info.GetValue("MinimumAmount", typeof(int?));
            MaximumAmount = (int?)info.GetValue("MaximumAmount", typeof(int?));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Product", Product);
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            // Nullable values are boxed by AddValue: a bound without a value becomes null, and one
            // with a value becomes a boxed int.
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }
    }
}
