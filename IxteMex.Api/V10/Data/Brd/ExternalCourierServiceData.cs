/*
 * Pairs an external courier service with a courier and serializes both as nested objects. Writing
 * this object therefore also writes whatever service and courier instances it references.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class ExternalCourierServiceData : IExternalCourierServiceData, ISerializable
	{
        public ExternalCourierServiceData()
        {
		}
		
		/// <summary>
		/// Either reference may be null, and a null is stored and restored as null.
		/// </summary>
		public IxteMex.Api.Data.Brd.IExternalCourierService Service
		{
			get;
			set;
		}
		
		public IxteMex.Api.Data.Brd.IExternalCourier Courier
		{
			get;
			set;
		}

		/// <summary>
		/// The casts succeed as long as the stored objects implement the interfaces. Each object is
		/// rebuilt through its own serialization logic, for example the ISerializable constructors
		/// of ExternalCourierService and ExternalCourier when those are the stored types.
		/// </summary>
		private ExternalCourierServiceData(SerializationInfo info, StreamingContext context)
		{
			Service = (IxteMex.Api.Data.Brd.IExternalCourierService)info.GetValue("Service", typeof(IxteMex.Api.Data.Brd.IExternalCourierService));
			Courier = (IxteMex.Api.Data.Brd.IExternalCourier)info.GetValue("Courier", typeof(IxteMex.Api.Data.Brd.IExternalCourier));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Service", this.Service);
			info.AddValue("Courier", this.Courier);
		}
	}
}
