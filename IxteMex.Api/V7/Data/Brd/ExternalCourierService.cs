/*
 * Holds an external courier service's id and name as a serializable V7 data object. Both values
 * are written under the keys "Id" and "Name" and read back in the private serialization
 * constructor.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
	[Serializable]
	internal sealed class ExternalCourierService : IExternalCourierService, ISerializable
	{
		public ExternalCourierService()
		{
		}
		public Guid Id { get; set; }

		public string Name { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException(nameof(info));
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		private ExternalCourierService(SerializationInfo info, StreamingContext context)
		{
			// GetValue returns an object, so the cast unboxes the stored Guid.
			Id = (Guid)info.GetValue("Id", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
		}
	}
}
