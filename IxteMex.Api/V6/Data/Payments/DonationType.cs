extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V6.Data.Payments
{
    /// <summary>
    /// Donation type entity as V7's, in V6's member set: the contract's IDonationType holds the id only.
    /// </summary>
    [Serializable]
    internal sealed class DonationType : Entity, IDonationType, ISerializable
    {
        public DonationType(Guid id) : base(id)
        {
        }

        private DonationType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
        }
    }
}
