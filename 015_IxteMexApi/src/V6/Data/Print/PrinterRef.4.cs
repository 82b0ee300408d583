/*
 * Represents a reference to a printer as a serializable entity that carries only its Guid and one
 * flag, CheckIsConfigured. GetObjectData writes both under the keys "Id" and "CheckIsConfigured",
 * and the private constructor reads them back in the same form.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V6.Data.Print
{
    /// <summary>
    /// Ссылка на принтер.
    /// </summary>
    [Serializable]
    internal sealed class PrinterRef : Entity, IPrinterRef
    {
        public PrinterRef(System.Guid id) : base(id)
        {
        }

        /// <summary>
        /// <see cref="IPrinterRef.CheckIsConfigured"/>
        /// </summary>
        public bool CheckIsConfigured { get; set; }

        #region Implementation of ISerializable

        /// <summary>
        /// The Id is read before anything else because the base Entity constructor takes it. A
        /// missing key makes GetValue throw.
        /// </summary>
        private PrinterRef(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((System.Guid)info.GetValue("Id", typeof(System.Guid)))
        {
            CheckIsConfigured = (System.Boolean)info.GetValue("CheckIsConfigured", typeof(System.Boolean));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // A null info is rejected before any value is written.
            if (info == null) throw new System.ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        #endregion
    }
}
