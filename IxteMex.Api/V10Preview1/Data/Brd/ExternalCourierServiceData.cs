/*
 * Pairs an external courier service with a courier so both travel as one object. Serialization
 * writes the two references as nested objects of the same graph and reads them back under the keys
 * Service and Courier.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

	[Serializable]
	internal sealed class ExternalCourierServiceData : IExternalCourierServiceData
	{
		public ExternalCourierServiceData()
		{
		}

		public IExternalCourierService Service { get; set; }

		public IExternalCourier Courier { get; set; }

		/// <summary>
		/// Either reference may be null on write and on read, because the casts to the interface
		/// types accept null.
		/// </summary>
		private ExternalCourierServiceData(SerializationInfo info, StreamingContext context)
		{
			Service = (IExternalCourierService)info.GetValue("Service", typeof(IExternalCourierService));
			Courier = (IExternalCourier)info.GetValue("Courier", typeof(IExternalCourier));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) { throw new ArgumentNullException("info"); }

			info.AddValue("Service", Service);
			info.AddValue("Courier", Courier);
		}
	}
}
