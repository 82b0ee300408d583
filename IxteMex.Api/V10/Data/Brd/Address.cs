/*
 * Holds an address as settable text parts, optional references to a region and a street, and an
 * optional distance, and carries it through .NET runtime serialization. GetObjectData writes every
 * property under a key spelled like the property, and the private constructor reads the same
 * sixteen keys back by name. Renaming or adding a property therefore means changing both methods,
 * or a round trip loses or rejects the value.
 */
using System;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
    sealed class Address : IxteMex.Api.Data.Brd.IAddress, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Leaves every string, Region, Street and Distance null; callers fill the properties one
        /// by one afterwards.
        /// </summary>
        public Address()  { }
        
        public string Line1 { get; set; }

        public string Line2 { get; set; }

        public IxteMex.Api.Data.Brd.IRegion Region { get; set; }

        public IxteMex.Api.Data.Brd.IStreet Street { get; set; }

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

        /// <summary>
        /// Nullable so that an unknown distance survives a round trip: AddValue stores null and the
        /// int? cast on read gives null again, not 0.
        /// </summary>
        public int? Distance { get; set; }

        #region Implementation of ISerializable
        /// <summary>
        /// Deserialization constructor, private because the formatter finds it by reflection.
        /// GetValue throws when a key is absent, so a stream written without any one of these
        /// sixteen keys cannot be read back.
        /// </summary>
        private Address(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            Line1 = (string)info.GetValue("Line1", typeof(string));
            Line2 = (string)info.GetValue("Line2", typeof(string));
            Region = (IxteMex.Api.Data.Brd.IRegion)info.GetValue("Region", typeof(IxteMex.Api.Data.Brd.IRegion));
            Street = (IxteMex.Api.Data.Brd.IStreet)info.GetValue("Street", typeof(IxteMex.Api.Data.Brd.IStreet));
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
            Distance = (int?)info.GetValue("Distance", typeof(int?));
        }

        /// <summary>
        /// LinkDemand makes the immediate caller hold the SerializationFormatter permission before
        /// it can pull every field value out through this method.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Fails fast with ArgumentNullException instead of a NullReferenceException on the
            // first AddValue.
            if (info == null) throw new System.ArgumentNullException("info");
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
