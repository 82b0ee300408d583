/*
 * Holds the settings for a templated modifier: an optional product, an optional product group, a
 * default amount, a free-of-charge amount and optional minimum and maximum amounts. It does not
 * derive from the entity base and has no Id. GetObjectData writes six keys, and the private
 * constructor reads the same keys back.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable
    {
        public TemplatedModifierParams()
        {
        }

        [CanBeNull]
        [ValidateObject(ValidateNullProperty = false)]
        public IProduct Product { get; set; }

        [CanBeNull]
        [ValidateObject(ValidateNullProperty = false)]
        public IProductGroup ProductGroup { get; set; }
                
        public int DefaultAmount { get; set; }
        public int FreeOfChargeAmount { get; set; }
        /// <summary>
        /// Minimum and maximum are nullable, so null round-trips as null. DefaultAmount and
        /// FreeOfChargeAmount always hold a number, which is zero when never set.
        /// </summary>
        public int? MinimumAmount { get; set; }
        public int? MaximumAmount { get; set; }

        private TemplatedModifierParams(SerializationInfo info, StreamingContext context)
        {
            // Product and ProductGroup are read independently; this class allows both, either or
            // neither to be set.
            Product = (IProduct) info.GetValue("Product", typeof (IProduct));
            ProductGroup = (IProductGroup) info.GetValue("ProductGroup", typeof (IProductGroup));

            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (int));

            MinimumAmount = (int?) info.GetValue("MinimumAmount", typeof (int?));
            MaximumAmount = (int?) info.GetValue("MaximumAmount", typeof (int?));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)                throw new ArgumentNullException("info");
            info.AddValue("Product", Product);
            info.AddValue("ProductGroup", ProductGroup);

            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);

            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }
    }
}
