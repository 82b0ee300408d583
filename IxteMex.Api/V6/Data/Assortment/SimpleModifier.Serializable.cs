/*
 * Holds a simple modifier behind ISimpleModifier: a product reference, an amount-independence flag
 * and four int amounts. GetObjectData writes these six values under string keys, and the private
 * constructor restores them from the same keys. A property added to one method must be added to
 * the other.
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
	internal sealed class SimpleModifier : ISimpleModifier, ISerializable 
	{
		/// <summary>
		/// Leaves Product null, the flag false and every amount at zero.
		/// </summary>
		public SimpleModifier()
		{
		}

		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		/// <summary>
		/// Values are fetched by key, not by position, which is why this read order can differ from
		/// the write order without harm.
		/// </summary>
		private SimpleModifier(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			// Product is stored as a reference, so the product object is serialized in the same
			// graph and must be serializable.
			info.AddValue("Product", Product);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
		}
	}
}
