/*
 * Holds a printing device's friendly name and related terminal as a serializable entity identified
 * by the Id of its Entity base. GetObjectData writes the Id, name and terminal by key, and the
 * private constructor reads them back in the same shape.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Device
{
    [Serializable]
    internal sealed class PrintingDeviceInfo : Entity, IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo, ISerializable, IEntity
    {
        /// <inheritdoc />
        public PrintingDeviceInfo(Guid id) : base(id)
        {
        }

        #region IPrintingDeviceInfo members

        /// <inheritdoc />
        public string FriendlyName { get; set; }

        /// <inheritdoc />
        public ITerminal RelatedTerminal { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// The Id reaches Entity through the base call before the body runs. The terminal is
        /// restored as the object that was written, or as null.
        /// </summary>
        private PrintingDeviceInfo(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            FriendlyName = (string)info.GetValue("FriendlyName", typeof(string));
            RelatedTerminal = (ITerminal)info.GetValue("RelatedTerminal", typeof(ITerminal));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any key is added.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("FriendlyName", FriendlyName);
            info.AddValue("RelatedTerminal", RelatedTerminal);
        }

        Guid IEntity.Id => Id;

        #endregion

    }
}
