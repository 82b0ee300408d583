/*
 * Holds a printer queue reference's Id and its CheckIsConfigured flag, and carries both through
 * .NET runtime serialization. The private constructor reads the same two keys that GetObjectData
 * writes.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V8.Data.Print
{
    [Serializable]
    internal sealed class PrinterQueueRef : Entity, IPrinterQueueRef, ISerializable
    {
        public PrinterQueueRef(Guid id) : base(id) {}

        public bool CheckIsConfigured { get; set; }

        #region Serialization

        /// <summary>
        /// Id is taken in the base-constructor call because Entity needs it at construction. A
        /// missing CheckIsConfigured key makes GetValue throw a SerializationException.
        /// </summary>
        private PrinterQueueRef(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            CheckIsConfigured = (bool) info.GetValue("CheckIsConfigured", typeof (bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        #endregion // ==== Serialization ============================================================================================================================
    }
}
