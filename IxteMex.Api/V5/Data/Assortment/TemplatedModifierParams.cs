/*
 * Carries the parameters of a templated modifier: a product, a product group, default and
 * free-of-charge amounts, and optional minimum and maximum amounts. It has no Id and supports .NET
 * runtime serialization by writing and reading six keys that match the property names.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Assortment
{
	[Serializable]
	internal sealed class TemplatedModifierParams : ITemplatedModifierParams, ISerializable
	{
		#region construction

		public TemplatedModifierParams()
		{ }

		#endregion

		#region implementation of ITemplatedModifierParams

		/// <summary>
		/// This class settles neither Product nor ProductGroup as required. Each is stored by
		/// reference and is restored as null if it was null.
		/// </summary>
		public IProduct Product { get; set; }

		public IProductGroup ProductGroup { get; set; }

		public Int32 DefaultAmount { get; set; }

		public Int32 FreeOfChargeAmount { get; set; }

		/// <summary>
		/// Nullable, unlike DefaultAmount, so an unset minimum or maximum survives a round trip as
		/// null rather than 0.
		/// </summary>
		public Int32? MinimumAmount { get; set; }

		public Int32? MaximumAmount { get; set; }

		#endregion

		#region implementation of ISerializable

		private TemplatedModifierParams(SerializationInfo info, StreamingContext context) 
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			DefaultAmount = (Int32)info.GetValue("DefaultAmount", typeof(Int32));
			FreeOfChargeAmount = (Int32)info.GetValue("FreeOfChargeAmount", typeof(Int32));
			MinimumAmount = (Int32?)info.GetValue("MinimumAmount", typeof(Int32?));
			MaximumAmount = (Int32?)info.GetValue("MaximumAmount", typeof(Int32?));
		}

		/// <summary>
		/// Rejects a null info with ArgumentNullException. The link demand requires the immediate
		/// caller to hold the serialization formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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
		#endregion
	}
}
