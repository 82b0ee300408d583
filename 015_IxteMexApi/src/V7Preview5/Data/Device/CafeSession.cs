/*
 * Holds a cafe session's number and open time on top of an entity id. All three values round-trip
 * through .NET's ISerializable: GetObjectData writes them under fixed string keys, and the private
 * constructor reads the same keys back, so the two must stay in step.
 */
using IxteMex.Api.Data.Device;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V7Preview5.Data.Device
{
    /// <summary>
    /// Сессия кафе
    /// </summary>
    [Serializable]
    sealed class CafeSession : IxteMex.Api.Data.Entity, ICafeSession, ISerializable
    {
        public CafeSession(Guid id)
            : base(id)
        {
        }

        #region ICafeSession

        public int Number { get; set; }

        public DateTime OpenTime { get; set; }

        #endregion

        #region Serialization

        /// <summary>
        /// The formatter calls this during deserialization. The id is read first because the base
        /// constructor needs it before the body runs. A key missing from the stream makes GetValue
        /// throw a SerializationException.
        /// </summary>
        CafeSession(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
        }

        #endregion
    }
}
