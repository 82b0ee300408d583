/*
 * Describes an external courier service: an Id, a name, offer and provider identifiers, an active
 * flag, an image and extra text, all serialized by hand. Unlike MarketingSource it keeps its Id in
 * a settable property rather than in an Entity base. The Id key is therefore read and written like
 * any other field.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class ExternalCourierService : IExternalCourierService, ISerializable
	{
        public ExternalCourierService()
        {
		}
		
		/// <summary>
		/// Starts as Guid.Empty until it is set, and nothing in this class rejects an empty id.
		/// </summary>
		public System.Guid Id
		{
			get;
			set;
		}
		
		public string Name
		{
			get;
			set;
		}
		
		public string DeliveryOfferId
		{
			get;
			set;
		}
		
		public string ProviderId
		{
			get;
			set;
		}
		
		public bool IsActive
		{
			get;
			set;
		}
		
		/// <summary>
		/// The getter hands out the stored array itself, so a caller that writes into it changes
		/// this object's image. A null image is serialized and restored as null.
		/// </summary>
		public byte[] Image
		{
			get;
			set;
		}
		
		public string AdditionalInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Constructor used only by the formatter. All seven keys must be present, or GetValue
		/// throws SerializationException.
		/// </summary>
		private ExternalCourierService(SerializationInfo info, StreamingContext context)
		{
			Id = (System.Guid)info.GetValue("Id", typeof(System.Guid));
			Name = (string)info.GetValue("Name", typeof(string));
			DeliveryOfferId = (string)info.GetValue("DeliveryOfferId", typeof(string));
			ProviderId = (string)info.GetValue("ProviderId", typeof(string));
			IsActive = (bool)info.GetValue("IsActive", typeof(bool));
			Image = (byte[])info.GetValue("Image", typeof(byte[]));
			AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Id", this.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("DeliveryOfferId", this.DeliveryOfferId);
			info.AddValue("ProviderId", this.ProviderId);
			info.AddValue("IsActive", this.IsActive);
			info.AddValue("Image", this.Image);
			info.AddValue("AdditionalInfo", this.AdditionalInfo);
		}
	}
}
