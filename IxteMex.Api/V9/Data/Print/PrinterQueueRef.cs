/*
 * References a printer queue by the Id of its Entity base and carries one flag, CheckIsConfigured.
 * GetObjectData writes the Id and the flag, and the private constructor reads both back.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Print
{
    [Serializable]
    internal sealed class PrinterQueueRef : Entity, IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef, ISerializable, IEntity
    {
        /// <inheritdoc />
        public PrinterQueueRef(Guid id) : base(id)
        {
        }

        #region IPrinterQueueRef members

        /// <inheritdoc />
        public bool CheckIsConfigured { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// The Id goes to Entity through the base call, and a stream missing either key makes
        /// GetValue throw.
        /// </summary>
        private PrinterQueueRef(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        /// <summary>
        /// The explicit IEntity.Id returns the same Id the base holds.
        /// </summary>
        Guid IEntity.Id => Id;

        #endregion

    }
}
