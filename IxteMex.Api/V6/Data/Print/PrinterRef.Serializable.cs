/*
 * A printer reference holding only an Id and the CheckIsConfigured flag. It is serialized by hand
 * under those two keys, written by GetObjectData and read back by the private constructor.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V6.Data.Print
{
    [Serializable]
    internal sealed class PrinterRef : Entity, IPrinterRef
    {
        #region public functions

        public PrinterRef(Guid id)
            : base(id)
        {
        }

        public bool CheckIsConfigured { get; set; }

        /// <summary>
        /// The deserialization constructor. Its keys must match GetObjectData, and a missing key
        /// throws SerializationException.
        /// </summary>
        private PrinterRef(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        #endregion

    }
}
