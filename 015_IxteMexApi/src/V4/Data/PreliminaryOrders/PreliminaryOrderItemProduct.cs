/*
 * Holds one product line of a preliminary order: a dish, a decimal amount and a list of modifiers,
 * with no id of its own. GetObjectData writes these three values under string keys, and the
 * private constructor reads the same keys back when the formatter rebuilds the object. The extern
 * alias keeps the imported interface namespace apart from this assembly's namespace of the same
 * name.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderItemProduct : IPreliminaryOrderItemProduct, ISerializable 
	{
		public PreliminaryOrderItemProduct()
		{
			// The list starts empty so callers can add modifiers at once. Because of the private
			// setter, only the deserializing constructor replaces this list object.
			Modifiers = new List<IPreliminaryOrderItemModifier>();
		}


		#region Implementation of IPreliminaryOrderItemProduct

		public IProduct Dish { get; set; }

		public decimal Amount { get; set; }

		public List<IPreliminaryOrderItemModifier> Modifiers { get; private set; }

		#endregion


		#region Implementation of ISerializable

		private PreliminaryOrderItemProduct(SerializationInfo info, StreamingContext context)
		{
			Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			Modifiers = (List<IPreliminaryOrderItemModifier>)info.GetValue("Modifiers", typeof(List<IPreliminaryOrderItemModifier>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Dish", Dish);
			info.AddValue("Amount", Amount);
			info.AddValue("Modifiers", Modifiers);
		}

		#endregion
	}
}
