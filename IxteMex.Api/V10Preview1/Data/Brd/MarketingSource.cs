/*
 * Holds a named marketing source as a Guid-keyed entity and serializes it by hand: GetObjectData
 * writes "Id" and "Name", and the private constructor reads the same keys back, passing the Id to
 * the base entity before it sets Name.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class MarketingSource : Api.Data.Entity, IMarketingSource, ISerializable
    {
        public MarketingSource(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// A null Name round-trips as null, because AddValue accepts a null string and GetValue
        /// returns it unchanged.
        /// </summary>
        private MarketingSource(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
    }
}
