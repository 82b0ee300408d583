/*
 * Holds a session number and opening time for a cafe session. It serializes them by hand under
 * named keys: GetObjectData writes Id, Number and OpenTime, and the private constructor reads them
 * back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V6.Data.Device
{
    [Serializable]
    internal sealed class CafeSession : Entity, ICafeSession
    {
        #region public functions

        public CafeSession(Guid id)
            : base(id)
        {
        }

        public int Number { get; set; }
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// This is the deserialization constructor. Its keys must match those in GetObjectData
        /// exactly. A missing key makes SerializationInfo.GetValue throw SerializationException.
        /// The Id is restored through the base constructor.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
        }

        /// <summary>
        /// The link demand requires the immediate caller to hold the serialization-formatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
        }

        #endregion

    }
}
