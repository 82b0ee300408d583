/*
 * Holds a printing device's friendly name under its Entity Id and carries both through .NET
 * runtime serialization. The private constructor reads back the same two keys that GetObjectData
 * writes.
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
    internal sealed class PrintingDeviceInfo : Entity, IPrintingDeviceInfo, ISerializable
    {
        public PrintingDeviceInfo(Guid id) : base(id) {}

        public string FriendlyName { get; set; }

        #region Serialization

        /// <summary>
        /// The Id comes from the base-constructor call because Entity takes it at construction. A
        /// missing key makes GetValue throw a SerializationException.
        /// </summary>
        private PrintingDeviceInfo(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            FriendlyName = (string) info.GetValue("FriendlyName", typeof (string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("FriendlyName", FriendlyName);
        }

        #endregion // ==== Serialization ============================================================================================================================
    }
}
