/*
 * Holds the parameters for a modifier built from a template: a product, a product group, default
 * and free amounts, and an optional minimum and maximum. It has no Id. GetObjectData writes the
 * six properties by name, and the private constructor reads them back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class TemplatedModifierParams : IxteMex.Api.Data.Assortment.ITemplatedModifierParams, ISerializable
	{
		public IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

		public IxteMex.Api.Data.Assortment.IProductGroup ProductGroup { get; set; }

		public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		/// <summary>
		/// MinimumAmount and MaximumAmount are int? rather than int, so a null, as distinct from
		/// zero, survives serialization. AddValue stores the null, and the int? cast on read gives
		/// it back.
		/// </summary>
		public int? MinimumAmount { get; set; }

		public int? MaximumAmount { get; set; }

		public TemplatedModifierParams() {
		}

		private TemplatedModifierParams(SerializationInfo info, StreamingContext context)
		{
			// Product and ProductGroup come back as references, and each is null if null was
			// written.
			this.Product = (IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Product", typeof(IxteMex.Api.Data.Assortment.IProduct));
			this.ProductGroup = (IxteMex.Api.Data.Assortment.IProductGroup)info.GetValue("ProductGroup", typeof(IxteMex.Api.Data.Assortment.IProductGroup));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			MinimumAmount = (int?)info.GetValue("MinimumAmount", typeof(int?));
			MaximumAmount = (int?)info.GetValue("MaximumAmount", typeof(int?));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Product", this.Product);
			info.AddValue("ProductGroup", this.ProductGroup);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
		}
	}
}
