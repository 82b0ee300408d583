extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V6.Data.Brd
{
    /// <summary>
    /// Marketing source entity. Its Id travels under the key "Id" and goes to the Entity base
    /// constructor.
    /// </summary>
    [Serializable]
    internal sealed class MarketingSource: Entity, IMarketingSource, ISerializable
    {
        public MarketingSource(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// Id is read in the base-constructor call, before Name.
        /// </summary>
        private MarketingSource(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
    }
}
