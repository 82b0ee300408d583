/*
 * Holds a product, a product group, default and free-of-charge amounts, and optional minimum and
 * maximum amounts, and serializes them by key through ISerializable.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable
	{
		public TemplatedModifierParams()
		{
		}

		public IProduct Product { get; set; }

		public IProductGroup ProductGroup { get; set; }

		public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		/// <summary>
		/// Unlike the other amounts, the limits are nullable; a null limit is stored and restored
		/// as null rather than as zero.
		/// </summary>
		public int? MinimumAmount { get; set; }

		public int? MaximumAmount { get; set; }

		TemplatedModifierParams(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct) info.GetValue("Product", typeof (IProduct));
			ProductGroup = (IProductGroup) info.GetValue("ProductGroup", typeof (IProductGroup));
			DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (Int32));
			FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (Int32));
			// Reading as Int32? lets a stored null pass through. For example, a written null gives
			// MinimumAmount == null, while a written 5 is unboxed to 5.
			MinimumAmount = (int?) info.GetValue("MinimumAmount", typeof (Int32?));
			MaximumAmount = (int?) info.GetValue("MaximumAmount", typeof (Int32?));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Product", Product);
			info.AddValue("ProductGroup", ProductGroup);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
		}
	}
}
