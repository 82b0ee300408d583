/*
 * Carries a marketing source's Id and name and serializes them through ISerializable, writing the
 * keys Id and Name in GetObjectData and reading the same two keys in the private constructor,
 * which hands Id to the Entity base.
 */
extern alias IxteMexApiV8;
using System;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using System.Runtime.Serialization;

namespace IxteMex.Api.V8.Data.Brd {
    [Serializable]
    internal sealed class MarketingSource : Entity, IMarketingSource, ISerializable {
        /// <summary>
        /// Sets only the Id; Name stays null until assigned.
        /// </summary>
        public MarketingSource(Guid id) : base(id) {
        }

        public String Name { get; set; }

        // Special deserialization constructor
        private MarketingSource(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid))) {
            // A null Name is written as null and comes back as null.
            Name = (String)info.GetValue("Name", typeof(String));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
        )]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #region IEntity Members
        /// <summary>
        /// Forwards to the inherited Id for callers that hold the object as IEntity.
        /// </summary>
        Guid IEntity.Id {
            get { return Id; }
        }
        #endregion
    }
}
