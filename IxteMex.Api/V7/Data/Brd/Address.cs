/*
 * Holds one postal address as plain settable properties and carries it through .NET custom
 * serialization. GetObjectData writes each property under a key equal to its name, and the private
 * constructor reads the same keys back, so the two key lists must change together. Region and
 * Street are interface-typed, so the formatter stores whatever concrete objects were assigned, and
 * those types must be serializable too.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data.Brd
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using IxteMexApiV7::IxteMex.Api.Data.Brd;

    /// <summary>
    /// With both [Serializable] and ISerializable, formatters call GetObjectData when writing and
    /// the private (info, context) constructor when reading, instead of copying fields one by one.
    /// </summary>
    [Serializable]
    internal sealed class Address: IAddress, ISerializable
    {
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
        /// Called by the formatter when reading. GetValue throws SerializationException if a key is
        /// absent, so a stream that lacks any one of these eleven entries cannot be read back.
        /// </summary>
        private Address(SerializationInfo info, StreamingContext context)
        {
            Region = (IRegion) info.GetValue("Region", typeof(IRegion));
            Street = (IStreet) info.GetValue("Street", typeof(IStreet));
            House = (string) info.GetValue("House", typeof(string));
            Building = (string) info.GetValue("Building", typeof(string));
            Flat = (string) info.GetValue("Flat", typeof(string));
            Entrance = (string) info.GetValue("Entrance", typeof(string));
            Floor = (string) info.GetValue("Floor", typeof(string));
            Doorphone = (string) info.GetValue("Doorphone", typeof(string));
            Index = (string) info.GetValue("Index", typeof(string));
            ExternalCartographyId = (string) info.GetValue("ExternalCartographyId", typeof(string));
            AdditionalInfo = (string) info.GetValue("AdditionalInfo", typeof(string));
        }

        /// <summary>
        /// LinkDemand requires the direct caller to hold SerializationFormatter permission. A null
        /// string property is written as a null entry and reads back as null.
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
