/*
 * Holds a delivery address as a mutable set of strings, plus references to a region and a street,
 * and copies itself to and from a serialization stream by hand through ISerializable.
 * GetObjectData writes sixteen named values, and the private constructor reads the same sixteen
 * names back, so the two key lists must be edited together. Unlike the sibling types, it carries
 * no Id and has a public parameterless constructor.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Xml.Schema;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class Address : IAddress, ISerializable
	{
		public Address()
		{
		}

		public string Line1 { get; set; }

		public string Line2 { get; set; }

		public IRegion Region { get; set; }

		public IStreet Street { get; set; }

		public string House { get; set; }

		public string Building { get; set; }

		public string Flat { get; set; }

		public string Entrance { get; set; }

		public string Floor { get; set; }

		public string Doorphone { get; set; }

		public string Index { get; set; }

		public string ExternalCartographyId { get; set; }

		public string AdditionalInfo { get; set; }

		public string Title { get; set; }

		public string Subtitle { get; set; }

	    public int? Distance { get; set; }

        /// <summary>
        /// The formatter calls this constructor, not user code. SerializationInfo.GetValue throws
        /// SerializationException for an absent key, so a stream written without one of these keys
        /// cannot be read here.
        /// </summary>
        private Address(SerializationInfo info, StreamingContext context)
		{
			Line1 = (string)info.GetValue("Line1", typeof(string));
			Line2 = (string)info.GetValue("Line2", typeof(string));
			// Region and Street come back as whole objects from the same stream. They are read
			// through their interfaces, so the concrete type that was written is the one restored.
			Region = (IRegion)info.GetValue("Region", typeof(IRegion));
			Street = (IStreet)info.GetValue("Street", typeof(IStreet));
			House = (string)info.GetValue("House", typeof(string));
			Building = (string)info.GetValue("Building", typeof(string));
			Flat = (string)info.GetValue("Flat", typeof(string));
			Entrance = (string)info.GetValue("Entrance", typeof(string));
			Floor = (string)info.GetValue("Floor", typeof(string));
			Doorphone = (string)info.GetValue("Doorphone", typeof(string));
			Index = (string)info.GetValue("Index", typeof(string));
			ExternalCartographyId = (string)info.GetValue("ExternalCartographyId", typeof(string));
			AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
			Title = (string)info.GetValue("Title", typeof(string));
			Subtitle = (string)info.GetValue("Subtitle", typeof(string));
		    // A null Distance was stored as null and comes back as null. A stored 250 is a boxed
		    // int that casts back to an int? of 250.
		    Distance = (int?)info.GetValue("Distance", typeof(int?));
		}

		/// <summary>
		/// LinkDemand requires only the immediate caller to hold the serialization-formatter
		/// permission.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue("Line1", Line1);
			info.AddValue("Line2", Line2);
			info.AddValue("Region", Region);
			info.AddValue("Street", Street);
			info.AddValue("House", House);
			info.AddValue("Building", Building);
			info.AddValue("Flat", Flat);
			info.AddValue("Entrance", Entrance);
			info.AddValue("Floor", Floor);
			info.AddValue("Doorphone", Doorphone);
			info.AddValue("Index", Index);
			info.AddValue("ExternalCartographyId", ExternalCartographyId);
			info.AddValue("AdditionalInfo", AdditionalInfo);
			info.AddValue("Title", Title);
			info.AddValue("Subtitle", Subtitle);
			info.AddValue("Distance", Distance);
		}
    }
}
