/*
 * Holds the settings for a modifier built from a template: a product or a product group, default
 * and free amounts, and optional minimum and maximum amounts. It has no Id. GetObjectData writes
 * six keys and the private constructor reads them back. Unlike the other modifier classes, the
 * minimum and maximum are nullable, so "not set" survives serialization.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable {
		public TemplatedModifierParams() { }

        private TemplatedModifierParams(SerializationInfo info, StreamingContext context) {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (int));
            // The minimum and maximum are read as int?, so a null written by GetObjectData stays
            // null instead of becoming 0. For example, MaximumAmount null is boxed to null, and
            // the cast to int? gives null again.
            MinimumAmount = (int?) info.GetValue("MinimumAmount", typeof (int?));
            MaximumAmount = (int?) info.GetValue("MaximumAmount", typeof (int?));
        }

        #region ITemplatedModifierParams

        public IProduct Product { get; set; }
		
		public IProductGroup ProductGroup { get; set; }

        public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }
		
		public int? MinimumAmount { get; set; }
		
		public int? MaximumAmount { get; set; }

        /// <summary>
        /// Keys must match the constructor's GetValue calls. Product and ProductGroup are written
        /// as object references, so whichever one is null is stored as null.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Product", Product);
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }

		#endregion
	}
}
