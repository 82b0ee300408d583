/*
 * Holds one child modifier's settings (its product, whether its amount follows the parent's, and
 * default, minimum, maximum and free-of-charge amounts) and carries them through .NET runtime
 * serialization by hand. GetObjectData writes each property under a string key, and the private
 * constructor reads the same keys back. The two methods must stay in step, because a key written
 * under one name and read under another makes GetValue throw SerializationException on load.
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
	[Serializable]
	internal sealed class ChildModifier : IChildModifier, ISerializable
	{
		/// <summary>
		/// Used by code that fills the properties through their setters; the formatter builds
		/// instances through the private constructor instead.
		/// </summary>
		public ChildModifier()
		{
		}

		[NotNull]
		public IProduct Product { get; set; }

		[UsedImplicitly]
		public bool AmountIndependentOfParentAmount { get; set; }

		[UsedImplicitly]
		public int DefaultAmount { get; set; }

		[UsedImplicitly]
		public bool HideIfDefaultAmount { get; set; }

		[UsedImplicitly]
		public int MinimumAmount { get; set; }

		[UsedImplicitly]
		public int MaximumAmount { get; set; }

		[UsedImplicitly]
		public int FreeOfChargeAmount { get; set; }

		/// <summary>
		/// LinkDemand requires, under code access security, that the immediate caller hold
		/// SerializationFormatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", Product);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
		}

		/// <summary>
		/// The formatter finds this constructor through the ISerializable pattern. Values are
		/// looked up by key, so the order of reads need not match the order of writes.
		/// </summary>
		private ChildModifier(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
		}
	}
}
