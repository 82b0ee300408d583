/*
 * Pairs an external courier service with a courier in one serializable object. GetObjectData
 * stores both references under the keys "Service" and "Courier", and the private serialization
 * constructor restores them by those keys, casting each one back to its interface.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
	[Serializable]
	internal sealed class ExternalCourierServiceData : IExternalCourierServiceData, ISerializable
	{
		public ExternalCourierServiceData()
		{
		}
		public IExternalCourierService Service { get; set; }

		public IExternalCourier Courier { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException(nameof(info));
			// The nested objects are added whole, so the formatter serializes them together with
			// this one.
			info.AddValue("Service", Service);
			info.AddValue("Courier", Courier);
		}

		private ExternalCourierServiceData(SerializationInfo info, StreamingContext context)
		{
			Service = (IExternalCourierService)info.GetValue("Service", typeof(IExternalCourierService));
			Courier = (IExternalCourier)info.GetValue("Courier", typeof(IExternalCourier));
		}
	}
}
