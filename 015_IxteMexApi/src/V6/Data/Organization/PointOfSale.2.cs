/*
 * Point-of-sale entity behind IPointOfSale, with hand-written runtime serialization. GetObjectData
 * stores the Id inherited from Entity and three properties by key, and the private constructor
 * reads them back under the same keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class PointOfSale : Entity, IPointOfSale, ISerializable 
    {
        public PointOfSale(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public bool IsMain { get; set; }

        public IConception Conception { get; set; }

        /// <summary>
        /// Id is read in the base-constructor call, so Entity gets its identity before the body
        /// sets anything else. A missing "Id" key throws before any property is read.
        /// </summary>
        private PointOfSale(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsMain = (bool)info.GetValue("IsMain", typeof(bool));
            Conception = (IConception)info.GetValue("Conception", typeof(IConception));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsMain", IsMain);
            // Conception is stored as a reference, so the linked entity is written into the same
            // object graph.
            info.AddValue("Conception", Conception);
        }
    }
}
