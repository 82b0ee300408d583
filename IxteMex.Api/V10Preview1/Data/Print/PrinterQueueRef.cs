/*
 * Refers to a printer queue by Id and carries a single CheckIsConfigured flag; both travel through
 * custom serialization under the keys "Id" and "CheckIsConfigured".
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V10Preview1.Data.Print
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class PrinterQueueRef : Entity, IPrinterQueueRef, ISerializable
    {
        public PrinterQueueRef(Guid id) : base(id){}

        public bool CheckIsConfigured { get; set; }

        #region Serialization

        /// <summary>
        /// The formatter calls this with the stored entries; the Id goes to the base constructor
        /// before the flag is read, and a missing key throws SerializationException.
        /// </summary>
        private PrinterQueueRef(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured", typeof(bool));
        }
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        #endregion

        /// <summary>
        /// Interface view of the inherited Id.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
    }
}
