/*
 * Names one printing device and the terminal it belongs to, and serializes the Id, friendly name
 * and related terminal under string keys that the private constructor reads back in the same form.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class PrintingDeviceInfo : Entity, IPrintingDeviceInfo, ISerializable
    {
        public PrintingDeviceInfo(Guid id) : base(id){}

        public string FriendlyName { get; set; }

        public ITerminal RelatedTerminal { get; set; }

        #region Serialization

        /// <summary>
        /// Invoked by the formatter; the Id reaches the base constructor first, and a missing key
        /// throws SerializationException.
        /// </summary>
        private PrintingDeviceInfo(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            FriendlyName = (string)info.GetValue("FriendlyName", typeof(string));
            RelatedTerminal = (ITerminal)info.GetValue("RelatedTerminal", typeof(ITerminal));
        }
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("FriendlyName", FriendlyName);
            // The terminal is serialized as a referenced object, so its concrete type must be
            // serializable.
            info.AddValue("RelatedTerminal", RelatedTerminal);
        }

        #endregion

        /// <summary>
        /// Exposes the inherited Id through IEntity.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }

    }
}
