/*
 * Bundles the kitchen workload list, the courier workload list and a peak flag into one
 * serializable value. GetObjectData writes the three under their property names, and the private
 * constructor reads them back by the same names. The lists have internal setters, so code outside
 * this assembly can read them but only the flag can be set from there.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using System.Collections.Generic;

namespace IxteMex.Api.V6.Data.Orders
{
	/// <summary>
	/// Загрузка функциональных подразделений доставки, определяющих время доставки.
	/// </summary>
	[Serializable]
    internal sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload, System.Runtime.Serialization.ISerializable
	{
		public DeliveryTerminalWorkload()
		{
		}

		/// <summary>
		/// Кухня.
		/// </summary>
		public IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; internal set; }

		/// <summary>
		/// Курьерская служба.
		/// </summary>
		public IReadOnlyList<ICourierWorkload> CourierWorkload { get; internal set; }

		/// <summary>
		/// Есть ли невыполненные заказы, которые уже превысили ожидаемое время доставки.
		/// </summary>
		public bool IsTimePeak { get; set; }

		/// <summary>
		/// Invoked by the formatter. A list that was null when written is restored as null, and a
		/// key missing from info makes GetValue throw.
		/// </summary>
		private DeliveryTerminalWorkload(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			KitchenWorkload = (IReadOnlyList<IKitchenWorkload>)info.GetValue("KitchenWorkload", typeof(IReadOnlyList<IKitchenWorkload>));
			CourierWorkload = (IReadOnlyList<ICourierWorkload>)info.GetValue("CourierWorkload", typeof(IReadOnlyList<ICourierWorkload>));
			IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
                throw new ArgumentNullException("info");
			// The lists are stored as whole objects, so the element types behind IKitchenWorkload
			// and ICourierWorkload must be serializable too.
			info.AddValue("KitchenWorkload", KitchenWorkload);
			info.AddValue("CourierWorkload", CourierWorkload);
			info.AddValue("IsTimePeak", IsTimePeak);
		}
	}
}
