/*
 * Holds a preliminary order for the aliased version-10 API: its creation time, number, origin and
 * product lines. GetObjectData writes these under string keys, and the private constructor reads
 * the same keys back after passing Id to the Entity base.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data.PreliminaryOrders {
    using IxteMexApiV10::IxteMex.Api;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Brarovo.Framework.Common;
using ApiData = IxteMexApiV10::IxteMex.Api.Data;


[Serializable]
internal sealed class PreliminaryOrder : IxteMex.Api.Data.Entity, ApiData.PreliminaryOrders.IPreliminaryOrder
{
	public PreliminaryOrder(Guid id) : base(id) {}


	public DateTime CreateTime { get; set; }

	/// <summary>
	/// Number is a string here, unlike KitchenOrder's Int32 Number, so a value with leading zeros
	/// is kept as written.
	/// </summary>
	public string Number { get; set; }

	public string OriginName { get; set; }

	/// <summary>
	/// Only code in this assembly can replace the list. A null list round-trips as null.
	/// </summary>
	public IReadOnlyList<ApiData.PreliminaryOrders.IPreliminaryOrderProductItem> Products { get; internal set; }


	#region ISerializable Members

	/// <summary>
	/// Id is read inside the base call because Entity takes it before the body runs. A missing key
	/// makes GetValue throw SerializationException.
	/// </summary>
	private PreliminaryOrder(SerializationInfo info, StreamingContext context)
		: base((Guid)info.GetValue("Id", typeof(Guid)))
	{
		this.CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
		this.Number = (String)info.GetValue("Number", typeof(String));
		this.OriginName = (String)info.GetValue("OriginName", typeof(String));
		this.Products = (IReadOnlyList<ApiData.PreliminaryOrders.IPreliminaryOrderProductItem>)info.GetValue("Products", typeof(IReadOnlyList<ApiData.PreliminaryOrders.IPreliminaryOrderProductItem>));
	}

	/// <summary>
	/// The key names must match the constructor exactly. Products is written as its runtime list
	/// object, whose items must be serializable.
	/// </summary>
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		if (info == null)
		{
			throw new ArgumentNullException("info");
		}
		info.AddValue("Id", this.Id);
		info.AddValue("CreateTime", this.CreateTime);
		info.AddValue("Number", this.Number);
		info.AddValue("OriginName", this.OriginName);
		info.AddValue("Products", this.Products);
	}
	#endregion


	#region IEntity Members

	/// <summary>
	/// Explicit IEntity member that forwards to the Id inherited from Entity.
	/// </summary>
	Guid ApiData.Common.IEntity.Id { get { return this.Id; } }

	#endregion
}
}
