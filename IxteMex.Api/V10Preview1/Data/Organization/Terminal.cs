/*
 * Holds a terminal entity with a Guid identity and a Name, and round-trips it through a .NET
 * formatter. GetObjectData writes the Id and Name, and a private constructor reads them back.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    [IdProperty(nameof(Id))]
    [EqualityIndependentOfType]
    internal sealed class Terminal : Entity, ITerminal, ISerializable
    {
        public Terminal(Guid id)
            : base(id)
        {
        }

        public string Name { get; set; }

        private Terminal(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The LinkDemand above limits direct callers to code granted the
            // serialization-formatter permission. The null check then rejects a missing info
            // before anything is written.
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion
    }
}
