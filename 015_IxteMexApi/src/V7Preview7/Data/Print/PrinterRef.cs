/*
 * Serializable reference to a printer: the Guid Id from the Entity base plus one CheckIsConfigured
 * flag, written by GetObjectData and read back by the private constructor under the same two key
 * names.
 */
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;

namespace IxteMex.Api.V7Preview7.Data.Print
{
    [Serializable]
    internal sealed class PrinterRef : Entity, IxteMex.Api.Data.Print.IPrinterRef
    {
        public PrinterRef(Guid id) : base(id)
        {}

        public bool CheckIsConfigured { get; set; }

        #region ISerializable Members

        /// <summary>
        /// Throws SerializationException if the stream lacks either key, because GetValue does not
        /// fall back to a default.
        /// </summary>
        private PrinterRef(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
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
