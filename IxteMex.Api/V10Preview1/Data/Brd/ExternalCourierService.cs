/*
 * Describes an external delivery service: an id, a name, offer and provider identifiers, an active
 * flag, an image as raw bytes and extra info. Unlike the Entity-based types, Id is an ordinary
 * settable property, so the object can be created empty and filled in afterwards. GetObjectData
 * and the private constructor share seven keys that must stay in step.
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
	internal sealed class ExternalCourierService: IExternalCourierService
	{
		public ExternalCourierService()
		{
		}

		/// <summary>
		/// Id is written and read like any other field rather than being passed to a base
		/// constructor.
		/// </summary>
		public Guid Id { get; set; }
		
		public String Name { get; set; }

		public String DeliveryOfferId { get; set; }

		public String ProviderId { get; set; }

		public Boolean IsActive { get; set; }

		/// <summary>
		/// The setter keeps the array reference it is given, and serialization writes the whole
		/// array into the stream. Null is allowed and comes back as null.
		/// </summary>
		public Byte[] Image { get; set; }

		public String AdditionalInfo { get; set; }

		/// <summary>
		/// IsActive and Id are unboxed to value types, so their keys must hold values; the strings
		/// and Image may be null.
		/// </summary>
		private ExternalCourierService(SerializationInfo info, StreamingContext context)
		{
			Id = (Guid)info.GetValue("Id", typeof(Guid));
			Name = (String)info.GetValue("Name", typeof(String));
			DeliveryOfferId = (String)info.GetValue("DeliveryOfferId", typeof(String));
			ProviderId = (String)info.GetValue("ProviderId", typeof(String));
			IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
			Image = (Byte[])info.GetValue("Image", typeof(Byte[]));
			AdditionalInfo = (String)info.GetValue("AdditionalInfo", typeof(String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("DeliveryOfferId", DeliveryOfferId);
			info.AddValue("ProviderId", ProviderId);
			info.AddValue("IsActive", IsActive);
			info.AddValue("Image", Image);
			info.AddValue("AdditionalInfo", AdditionalInfo);
		}
	}
}
