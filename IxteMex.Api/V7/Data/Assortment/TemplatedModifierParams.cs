/*
 * Serializable parameter set holding a product reference, a product group reference, and default,
 * free-of-charge, minimum and maximum amounts. GetObjectData and the private constructor exchange
 * six keyed entries. Product and ProductGroup are written as whole objects in the same stream. The
 * minimum and maximum are nullable, so a missing limit survives serialization as null rather than
 * as a number.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V7.Data.Assortment
{
    [Serializable]
    internal sealed class TemplatedModifierParams : IxteMexApiV7::IxteMex.Api.Data.Assortment.ITemplatedModifierParams, ISerializable
    {
        public TemplatedModifierParams()
        {
        }

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// DefaultAmount and FreeOfChargeAmount are non-nullable ints, so they always carry a
        /// number. This class enforces no relation between them and the minimum or maximum.
        /// </summary>
        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public int? MinimumAmount { get; set; }

        public int? MaximumAmount { get; set; }

        private TemplatedModifierParams(SerializationInfo info, StreamingContext context)
		{
		    Product = (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct) info.GetValue("Product", typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct));
		    ProductGroup = (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup) info.GetValue("ProductGroup", typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
            // A limit that was null when written comes back as an int? without a value, not as
            // zero.
            MinimumAmount = (int?) info.GetValue("MinimumAmount", typeof(int?));
            MaximumAmount = (int?) info.GetValue("MaximumAmount", typeof(int?));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Product", Product);
			info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
		}
    }
}
