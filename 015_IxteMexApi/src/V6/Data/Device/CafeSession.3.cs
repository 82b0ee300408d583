extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Data.Device
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using IxteMex.Api.Data;

    using api = IxteMexApiV6::IxteMex.Api.Data.Device;

    /// <summary>
    /// Represents cafe session.
    /// </summary>
    [Serializable]
    internal sealed class CafeSession : Entity, api.ICafeSession, ISerializable
    {
        /// <summary>
        /// Creates an instance of <see cref="CafeSession"/>.
        /// </summary>
        /// <param name="id">The session ID</param>
        public CafeSession(Guid id)
            : base(id)
        {
        }

        #region ICafeSession Members

        /// <summary>
        /// The session number
        /// </summary>
        public Int32 Number { get; set; }

        /// <summary>
        /// The time, when day (shift) was opened
        /// </summary>
        public DateTime OpenTime { get; set; }

        #endregion

        /// <summary>
        /// Deserialization constructor; the keys must match those written by GetObjectData.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (Int32)info.GetValue("Number", typeof(Int32));
            // The DateTime is restored with its Kind, so local and UTC open times stay distinct.
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
        }

        /// <summary>
        /// see <see cref="ISerializable.GetObjectData"/>
        /// </summary>
        /// <param name="info">see <see cref="ISerializable.GetObjectData"/></param>
        /// <param name="context">see <see cref="ISerializable.GetObjectData"/></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Id is written first because the constructor needs it to call the base constructor.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
        }
    }
}
