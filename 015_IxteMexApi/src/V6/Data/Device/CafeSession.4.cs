/*
 * Holds the number and opening time of a cash-register shift as a serializable entity keyed by a
 * Guid. GetObjectData writes Id, Number and OpenTime under fixed string keys, and the private
 * constructor reads the same keys back to rebuild the object, passing Id to the base Entity
 * constructor.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V6.Data.Device
{
    /// <summary>
    /// Свойства кассовой смены.
    /// </summary>
    [Serializable]
    internal sealed class CafeSession : Entity, ICafeSession
    {
        /// <summary>
        /// <see cref="ICafeSession.Number"/>
        /// </summary>
        public int Number { get; set; }

        /// <see cref="ICafeSession.OpenTime"/>
        public DateTime OpenTime { get; set; }

        public CafeSession(Guid id) : base(id)
        {
        }

        #region Implementation of ISerializable

        /// <summary>
        /// The formatter calls this during deserialization. SerializationInfo.GetValue throws if a
        /// key is absent, so every key read here must have been written by GetObjectData.
        /// </summary>
        private CafeSession(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((System.Guid)info.GetValue("Id", typeof(System.Guid)))
        {
            Number = (System.Int32)info.GetValue("Number", typeof(System.Int32));
            OpenTime = (System.DateTime)info.GetValue("OpenTime", typeof(System.DateTime));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
        }

        #endregion
    }
}
