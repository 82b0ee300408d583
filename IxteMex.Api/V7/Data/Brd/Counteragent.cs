/*
 * Counteragent details, all held as strings: a name, codes, a one-line address and its separate
 * parts, carried through .NET custom serialization. GetObjectData writes each property under a key
 * equal to its name, and the private constructor reads the same eleven keys back, so both lists
 * must change together. Unlike the Entity-based types beside it, it writes no Id entry.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
    [Serializable]
    internal sealed class Counteragent: ICounteragent, ISerializable
    {
        public Counteragent()
        {
        }

        public string Name { get; set; }

        public string Code { get; set; }

        public string AccountingReasonCode { get; set; }

        /// <summary>
        /// Address holds a single string, while the FullAddress* properties hold separate parts.
        /// The class keeps no link between them, so setting one does not update the others.
        /// </summary>
        public string Address { get; set; }

        public string RecipientCode { get; set; }

        public string FullAddressPostCode { get; set; }

        public string FullAddressCountry { get; set; }

        public string FullAddressRegion { get; set; }

        public string FullAddressCity { get; set; }

        public string FullAddressStreet { get; set; }

        public string FullAddressHouse { get; set; }

        /// <summary>
        /// Runs only from the formatter. GetValue throws SerializationException for any of the
        /// eleven keys that is absent, so a stream that lacks even one of them cannot be read.
        /// </summary>
        private Counteragent(SerializationInfo info, StreamingContext context)
        {
            Name = (string) info.GetValue("Name", typeof(string));
            Code = (string) info.GetValue("Code", typeof(string));
            AccountingReasonCode = (string) info.GetValue("AccountingReasonCode", typeof(string));
            Address = (string) info.GetValue("Address", typeof(string));
            RecipientCode = (string) info.GetValue("RecipientCode", typeof(string));
            FullAddressPostCode = (string) info.GetValue("FullAddressPostCode", typeof(string));
            FullAddressCountry = (string) info.GetValue("FullAddressCountry", typeof(string));
            FullAddressRegion = (string) info.GetValue("FullAddressRegion", typeof(string));
            FullAddressCity = (string) info.GetValue("FullAddressCity", typeof(string));
            FullAddressStreet = (string) info.GetValue("FullAddressStreet", typeof(string));
            FullAddressHouse = (string) info.GetValue("FullAddressHouse", typeof(string));
        }

        /// <summary>
        /// A null info throws ArgumentNullException. Null strings are stored as null entries and
        /// read back as null.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
            info.AddValue("AccountingReasonCode", AccountingReasonCode);
            info.AddValue("Address", Address);
            info.AddValue("RecipientCode", RecipientCode);
            info.AddValue("FullAddressPostCode", FullAddressPostCode);
            info.AddValue("FullAddressCountry", FullAddressCountry);
            info.AddValue("FullAddressRegion", FullAddressRegion);
            info.AddValue("FullAddressCity", FullAddressCity);
            info.AddValue("FullAddressStreet", FullAddressStreet);
            info.AddValue("FullAddressHouse", FullAddressHouse);
        }
    }
}
