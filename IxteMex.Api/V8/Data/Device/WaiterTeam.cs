/*
 * Holds a waiter team's name under its Entity Id and carries both through .NET runtime
 * serialization. The private constructor reads the Id and Name keys that GetObjectData writes, so
 * renaming a key on one side breaks reading on the other.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V8.Data.Device
{
    [Serializable]
    internal sealed class WaiterTeam : Entity, IWaiterTeam, ISerializable
    {
        public WaiterTeam(Guid id) : base(id) {}

        public string Name { get; set; }

        #region Serialization

        private WaiterTeam(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected with ArgumentNullException before any value is added.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion // ==== Serialization ============================================================================================================================
    }
}
