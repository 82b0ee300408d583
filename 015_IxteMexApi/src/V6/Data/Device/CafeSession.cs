/*
 * Holds a session's number and opening time as a Guid-keyed entity. It serializes itself by hand
 * through ISerializable: GetObjectData writes the keys Id, Number and OpenTime, and the private
 * constructor reads exactly those keys back.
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
	internal sealed class CafeSession : Entity, ICafeSession, ISerializable
	{
		public CafeSession(Guid id) : base(id)
		{}

		public int Number { get; set; }

		public DateTime OpenTime { get; set; }

		#region Serialization
        /// <summary>
        /// Called by the formatter on deserialization. The Id is read inside the base call because
        /// Entity takes it at construction. A key missing from the payload makes GetValue throw.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Number = (int) info.GetValue("Number", typeof (int));
            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
        }
        #endregion
	}
}
