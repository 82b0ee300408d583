extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class FrontDeliverySettings : Entity, IFrontDeliverySettings, ISerializable
	{
		public FrontDeliverySettings(Guid id) : base(id) { }

		/// <summary>
		/// Время доставки курьером
		/// </summary>
		public TimeSpan? CourierDeliveryDuration { get; set; }

	    /// <summary>
	    /// Время доставки в сервис-точку
	    /// </summary>
	    public TimeSpan? SelfServiceDeliveryDuration { get; set; }

		private FrontDeliverySettings(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			CourierDeliveryDuration = (TimeSpan?)info.GetValue("CourierDeliveryDuration", typeof(TimeSpan?));
			SelfServiceDeliveryDuration = (TimeSpan?)info.GetValue("SelfServiceDeliveryDuration", typeof(TimeSpan?));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
			    throw new ArgumentNullException(nameof(info));
			}

			info.AddValue("Id", Id);
			info.AddValue("CourierDeliveryDuration", CourierDeliveryDuration);
			info.AddValue("SelfServiceDeliveryDuration", SelfServiceDeliveryDuration);
		}
	}
}
