/*
 * Holds a courier's name, phone and comment as strings, implements IExternalCourier, and
 * round-trips them through matching GetObjectData and constructor keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ExternalCourier : IExternalCourier
    {
        public ExternalCourier()
        {
        }

        public string Name { get; set; }

        public string Phone { get; set; }

        public string Comment { get; set; }

        #region Serialization

        /// <summary>
        /// All three values are strings, so a null written for any of them reads back as null
        /// without failing.
        /// </summary>
        private ExternalCourier(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Phone = (string)info.GetValue("Phone", typeof(string));
            Comment = (string)info.GetValue("Comment", typeof(string));
        }

        /// <summary>
        /// Requires direct callers to hold the SerializationFormatter permission, and rejects a
        /// null container before writing the three keys.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Name", Name);
            info.AddValue("Phone", Phone);
            info.AddValue("Comment", Comment);
        }
        #endregion
    }
}
