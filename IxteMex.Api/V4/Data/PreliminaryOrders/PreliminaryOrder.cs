/*
 * Holds a preliminary order under a Guid id: a creation time, a string number, an origin name and
 * a list of product lines that starts empty. GetObjectData writes the id and these four values by
 * key. The private constructor reads the id in its base initializer and the rest in its body.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrder : IxteMex.Api.Data.Entity, IPreliminaryOrder, ISerializable
	{
		public PreliminaryOrder(Guid id)
			: base(id)
		{
			Products = new List<IPreliminaryOrderItemProduct>();
		}

		#region Implementation of IPreliminaryOrder

		public DateTime CreateTime { get; set; }

		/// <summary>
		/// Number is a string, so a value such as 007 keeps its leading zeros exactly as given.
		/// </summary>
		public string Number { get; set; }

		public string OriginName { get; set; }

		public List<IPreliminaryOrderItemProduct> Products { get; private set; }

		#endregion



		#region Implementation of ISerializable

		private PreliminaryOrder(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
			Number = (string)info.GetValue("Number", typeof(string));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			// Products receives the stored list itself, and each line in it is restored by its own
			// serialization code.
			Products = (List<IPreliminaryOrderItemProduct>)info.GetValue("Products", typeof(List<IPreliminaryOrderItemProduct>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("CreateTime", CreateTime);
			info.AddValue("Number", Number);
			info.AddValue("OriginName", OriginName);
			info.AddValue("Products", Products);
		}

		#endregion
	}
}
