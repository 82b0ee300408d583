/*
 * Holds one modifier on a preliminary order line: a dish, an integer amount and a child-modifier
 * flag, with no id and no link back to its line. It serializes these three values by key. The
 * formatter rebuilds them through the private constructor.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders;
using System;
using System.Runtime.Serialization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderItemModifier : IPreliminaryOrderItemModifier, ISerializable 
	{
		public PreliminaryOrderItemModifier() { }


		#region Implementation of IPreliminaryOrderItemModifier

		public IProduct Dish { get; set; }

		/// <summary>
		/// Amount is an int here, while the product line's Amount is decimal, so a fractional
		/// modifier quantity such as 0.5 cannot be held.
		/// </summary>
		public int Amount { get; set; }

		public bool IsChildModifier { get; set; }

		#endregion


		#region Implementation of ISerializable

		private PreliminaryOrderItemModifier(SerializationInfo info, StreamingContext context)
		{
			Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
			Amount = (int)info.GetValue("Amount", typeof(int));
			IsChildModifier = (bool)info.GetValue("IsChildModifier", typeof(bool));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Dish", Dish);
			info.AddValue("Amount", Amount);
			info.AddValue("IsChildModifier", IsChildModifier);
		}

		#endregion
	}
}
