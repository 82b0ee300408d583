/*
 * Stores courier and self-service delivery times, both nullable, under an Entity id. It serializes
 * them by key: GetObjectData writes "Id" and both times, and the private constructor rebuilds the
 * Entity from "Id" before reading the two values back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders
{
	/// <summary>
	/// Времена доставки для максимальных загрузок кухни и/или магазина
	/// </summary>
	[Serializable]
    internal sealed class TerminalDeliveryDuration : Entity, ITerminalDeliveryDuration, System.Runtime.Serialization.ISerializable
	{
		public TerminalDeliveryDuration(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Время доставки курьером (мин)
		/// </summary>
		public long? CourierDeliveryTime{ get; set; }

		/// <summary>
		/// Время доставки самовывозом (мин)
		/// </summary>
		public long? SelfServiceDeliveryTime { get; set; }

		/// <summary>
		/// The formatter calls this with the info written by GetObjectData. A missing key makes
		/// GetValue throw rather than leave a default.
		/// </summary>
		private TerminalDeliveryDuration(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Reading with typeof(long?) keeps a stored null as null. For example, an unset
			// CourierDeliveryTime stays null instead of becoming 0.
			CourierDeliveryTime = (long?)info.GetValue("CourierDeliveryTime", typeof(long?));
			SelfServiceDeliveryTime = (long?)info.GetValue("SelfServiceDeliveryTime", typeof(long?));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
                throw new ArgumentNullException("info");
			// Both values are written even when null, so the constructor always finds both keys.
			info.AddValue("Id", Id);
			info.AddValue("CourierDeliveryTime", CourierDeliveryTime);
			info.AddValue("SelfServiceDeliveryTime", SelfServiceDeliveryTime);
		}
	}
}
