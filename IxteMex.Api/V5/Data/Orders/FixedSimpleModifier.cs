/*
 * Describes a standalone product modifier with its amount limits, its default and free-of-charge
 * counts, and a flag about the parent amount. It is serialized through ISerializable as six named
 * entries.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class FixedSimpleModifier : IFixedSimpleModifier, ISerializable
	{
		public FixedSimpleModifier() {}

		public IProduct Product { get; set; }
		public int MinimumAmount { get; set; }
		public int MaximumAmount { get; set; }
		public int DefaultAmount { get; set; }
		public int FreeOfChargeAmount { get; set; }
		public bool AmountIndependentOfParentAmount { get; set; }

		/// <summary>
		/// DefaultAmount is read after the bounds here, unlike in the child modifier. Because
		/// lookup is by key, this order has no effect on what is restored.
		/// </summary>
		private FixedSimpleModifier(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Throwing here, before any AddValue runs, means a null info never leaves a partly
			// filled bag.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Product", Product);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			// The bool is stored boxed and read back with a matching typeof(bool). Changing its
			// type on only one side makes the cast in the constructor fail.
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
		}
	}
}
