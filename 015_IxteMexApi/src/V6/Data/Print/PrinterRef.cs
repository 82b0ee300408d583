/*
 * Wraps a printer reference as a Guid-keyed entity carrying one flag, CheckIsConfigured. It
 * serializes by hand: GetObjectData writes the Id and the flag, and the private constructor reads
 * the same two keys back.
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
	internal sealed class PrinterRef : Entity, IPrinterRef, ISerializable
	{
		public PrinterRef(Guid id) : base(id)
		{}

		public bool CheckIsConfigured { get; set; }

		#region Serialization
        /// <summary>
        /// The Id is read within the base call because Entity needs it at construction; a missing
        /// key makes GetValue throw.
        /// </summary>
        private PrinterRef(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            CheckIsConfigured = (bool) info.GetValue("CheckIsConfigured", typeof (bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }
        #endregion
	}
}
