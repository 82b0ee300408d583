/*
 * A serializable entity for a preliminary order, holding a creation time, a number, an origin name
 * and a list of product items. GetObjectData writes these with the id under fixed keys. The
 * private constructor reads the same keys, handing the id to the Entity base first.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V9.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrder : Entity, IPreliminaryOrder, ISerializable
	{
		public PreliminaryOrder(Guid id) : base(id) {}

		private PreliminaryOrder(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// CreateTime is a non-nullable DateTime, so it is always written and must be read back
			// as a DateTime; Number, by contrast, is a string.
			CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
			Number = (string)info.GetValue("Number", typeof(string));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			Products = (IReadOnlyList<IPreliminaryOrderProductItem>)info.GetValue("Products", typeof(IReadOnlyList<IPreliminaryOrderProductItem>));
		}

		public DateTime CreateTime { get; set; }

		public string Number { get; set; }

		public string OriginName { get; set; }

		/// <summary>
		/// Only this assembly can replace the product list; the items in it are serialized together
		/// with the order.
		/// </summary>
		public IReadOnlyList<IPreliminaryOrderProductItem> Products { get; internal set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", base.Id);
			info.AddValue("CreateTime", CreateTime);
			info.AddValue("Number", Number);
			info.AddValue("OriginName", OriginName);
			info.AddValue("Products", Products);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
