/*
 * Holds an address as settable fields: free-text lines, region and street references, house, flat
 * and entrance details, a postal index, a cartography id, display titles and an optional distance.
 * It also carries its own serialization pair. GetObjectData writes all sixteen properties under
 * keys equal to their names, and the private constructor reads the same keys back, so the two
 * lists must change together.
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
	internal sealed class Address: IAddress
	{
		public Address()
		{
		}
		
		public String Line1 { get; set; }

		public String Line2 { get; set; }

		/// <summary>
		/// Region and Street are written as nested objects in the same serialization graph rather
		/// than as bare ids, and they come back as those objects.
		/// </summary>
		public IRegion Region { get; set; }
		
		public IStreet Street { get; set; }
		
		public String House { get; set; }
		
		public String Building { get; set; }
		
		public String Flat { get; set; }
		
		public String Entrance { get; set; }
		
		public String Floor { get; set; }
		
		public String Doorphone { get; set; }
		
		public String Index { get; set; }
		
		public String ExternalCartographyId { get; set; }

		public String AdditionalInfo { get; set; }

		public String Title { get; set; }

		public String Subtitle { get; set; }

		/// <summary>
		/// Null means no distance. The nullable value is written as either null or a boxed Int32,
		/// and the cast on read accepts both.
		/// </summary>
		public Int32? Distance { get; set; }

		#region ISerializable

		/// <summary>
		/// Rebuilds the object from the keys that GetObjectData writes. SerializationInfo.GetValue
		/// throws SerializationException when a key is absent, so a field added here must also be
		/// added to GetObjectData, and it cannot be read from streams written before the key
		/// existed.
		/// </summary>
		private Address(SerializationInfo info, StreamingContext context)
		{
			Line1 = (String)info.GetValue("Line1", typeof(String));
			Line2 = (String)info.GetValue("Line2", typeof(String));
			Region = (IRegion)info.GetValue("Region", typeof(IRegion));
			Street = (IStreet)info.GetValue("Street", typeof(IStreet));
			House = (String)info.GetValue("House", typeof(String));
			Building = (String)info.GetValue("Building", typeof(String));
			Flat = (String)info.GetValue("Flat", typeof(String));
			Entrance = (String)info.GetValue("Entrance", typeof(String));
			Floor = (String)info.GetValue("Floor", typeof(String));
			Doorphone = (String)info.GetValue("Doorphone", typeof(String));
			Index = (String)info.GetValue("Index", typeof(String));
			ExternalCartographyId = (String)info.GetValue("ExternalCartographyId", typeof(String));
			AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
			Title = (String)info.GetValue("Title", typeof(String));
			Subtitle = (String)info.GetValue("Subtitle", typeof(String));
			Distance = (Int32?)info.GetValue("Distance", typeof(Int32?));
		}

		/// <summary>
		/// The LinkDemand asks that the immediate caller hold the serialization-formatter
		/// permission, checked at link time under code access security.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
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

		#endregion
	}
}
