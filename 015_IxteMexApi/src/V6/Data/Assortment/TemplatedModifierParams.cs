/*
 * Holds a product, a product group, default and free amounts and optional minimum and maximum
 * limits, and round-trips all six through ISerializable. Unlike the other modifier types here, the
 * limits are nullable, so an unset limit is kept as null rather than zero. GetObjectData and the
 * private constructor must agree on both the key names and the nullable types.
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
    internal sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable
    {
        public TemplatedModifierParams()
        {
        }

        private TemplatedModifierParams(SerializationInfo info, StreamingContext context)
        {
            Product = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct) info.GetValue("Product", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct));
            ProductGroup = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup) info.GetValue("ProductGroup", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
            // A null limit is stored as null and comes back as null. A set limit is stored as a
            // boxed int, which also unboxes to int?, so a limit of 3 written comes back as 3.
            MinimumAmount = (int?) info.GetValue("MinimumAmount", typeof(int?));
            MaximumAmount = (int?) info.GetValue("MaximumAmount", typeof(int?));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Product", Product);
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }

        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup ProductGroup { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Null here is distinct from a limit of zero.
        /// </summary>
        public int? MinimumAmount { get; set; }

        public int? MaximumAmount { get; set; }
    }
}
