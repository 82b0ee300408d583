/*
 * Holds a standalone modifier: its product, amount limits, default and free-of-charge amounts, a
 * menu index, and whether its amount follows the parent's. GetObjectData writes each value under
 * its property name, and the private constructor reads them back by the same names. Adding a
 * property therefore means touching both methods.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Assortment
{
	/// <summary>
	/// Compared with ChildModifier, it adds MenuIndex and lacks HideIfDefaultAmount.
	/// </summary>
	[Serializable]
	internal sealed class SimpleModifier : ISimpleModifier, ISerializable
	{
		public SimpleModifier()
		{
		}

		[NotNull]
		public IProduct Product { get; set; }

		[UsedImplicitly]
		public bool AmountIndependentOfParentAmount { get; set; }

		[UsedImplicitly]
		public int MinimumAmount { get; set; }

		[UsedImplicitly]
		public int MaximumAmount { get; set; }

		[UsedImplicitly]
		public int DefaultAmount { get; set; }

		[UsedImplicitly]
		public int FreeOfChargeAmount { get; set; }

		[UsedImplicitly]
		public int MenuIndex { get; set; }

		/// <summary>
		/// Values are matched on load by key, not by write order, so these AddValue calls may be
		/// reordered freely.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", Product);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MenuIndex", MenuIndex);
		}

		private SimpleModifier(SerializationInfo info, StreamingContext context)
		{
			// Each cast unboxes the stored value. Data saved without one of these keys makes
			// GetValue throw rather than fall back to a default.
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
		}
	}
}
