/*
 * Holds a postal address as mutable properties and implements custom binary serialization for it.
 * GetObjectData writes each of the eleven properties under a string key, and the private
 * constructor reads the same keys back when the formatter rebuilds the object, so the two key
 * lists must stay identical.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

#endregion

namespace IxteMex.Api.V6.Data.Brd
{
    [Serializable]
    internal sealed class Address : IAddress, ISerializable
    {
		/// <summary>
		/// Leaves every property null; a fresh Address has no region, street or house until they
		/// are assigned.
		/// </summary>
		public Address()
        {
        }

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

        /// <summary>
        /// Called by the formatter, not by user code. GetValue throws if a key is absent, so a
        /// stream lacking any one of these eleven keys fails to deserialize.
        /// </summary>
        private Address(SerializationInfo info, StreamingContext context)
        {
            // Region and Street are read back as their interface types, so the objects stored
            // under these keys must be serializable and implement IRegion and IStreet.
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
        }

		/// <summary>
		/// LinkDemand restricts direct callers to code holding the serialization-formatter
		/// permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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
			info.AddValue("Index", Index);
			info.AddValue("ExternalCartographyId", ExternalCartographyId);
			info.AddValue("AdditionalInfo", AdditionalInfo);
		}
    }
}
