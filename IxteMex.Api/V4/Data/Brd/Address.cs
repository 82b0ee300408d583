/*
 * Holds an address as a region and street reference plus eight string parts; every property is a
 * plain setter and none is validated. GetObjectData writes each value under a key equal to its
 * property name, and the private constructor reads the same ten keys. A renamed key must change in
 * both places, or the read throws SerializationException.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V4.Data.Brd
{
	[Serializable]
	internal sealed class Address : IAddress, ISerializable
	{
		public Address()
		{
		}

		// IAddress

		public IRegion Region { get; set; }
		public IStreet Street { get; set; }
		public string House { get; set; }
		public string Building { get; set; }
		public string Flat { get; set; }
		public string Entrance { get; set; }
		public string Floor { get; set; }
		public string Doorphone { get; set; }
		public string ExternalCartographyId { get; set; }
		public string AdditionalInfo { get; set; }

		// ISerializable

		private Address(SerializationInfo info, StreamingContext context)
		{
			// Region and Street are read as interface types, so the formatter hands back whatever
			// concrete objects were stored. A stored null comes back as null.
			Region = (IRegion)info.GetValue("Region", typeof(IRegion));
			Street = (IStreet)info.GetValue("Street", typeof(IStreet));
			House = (string)info.GetValue("House", typeof(string));
			Building = (string)info.GetValue("Building", typeof(string));
			Flat = (string)info.GetValue("Flat", typeof(string));
			Entrance = (string)info.GetValue("Entrance", typeof(string));
			Floor = (string)info.GetValue("Floor", typeof(string));
			Doorphone = (string)info.GetValue("Doorphone", typeof(string));
			ExternalCartographyId = (string)info.GetValue("ExternalCartographyId", typeof(string));
			AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
		}

		/// <summary>
		/// Under code access security, only direct callers granted the serialization-formatter
		/// permission may call this method.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Region", Region);
			info.AddValue("Street", Street);
			info.AddValue("House", House);
			info.AddValue("Building", Building);
			info.AddValue("Flat", Flat);
			info.AddValue("Entrance", Entrance);
			info.AddValue("Floor", Floor);
			info.AddValue("Doorphone", Doorphone);
			info.AddValue("ExternalCartographyId", ExternalCartographyId);
			info.AddValue("AdditionalInfo", AdditionalInfo);
		}
	}
}
