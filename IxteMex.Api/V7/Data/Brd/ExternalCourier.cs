/*
 * Name, phone and comment of an outside courier, carried through .NET custom serialization.
 * GetObjectData and the private constructor use the same three keys, and a missing key makes
 * GetValue throw SerializationException on read.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
    [Serializable]
    internal sealed class ExternalCourier: IExternalCourier, ISerializable
    {
        public ExternalCourier()
        {
        }

        public string Name { get; set; }

        public string Phone { get; set; }

        public string Comment { get; set; }

        private ExternalCourier(SerializationInfo info, StreamingContext context)
        {
            Name = (string) info.GetValue("Name", typeof(string));
            Phone = (string) info.GetValue("Phone", typeof(string));
            Comment = (string) info.GetValue("Comment", typeof(string));
        }

        /// <summary>
        /// LinkDemand requires the direct caller to hold SerializationFormatter permission. A null
        /// info throws ArgumentNullException before anything is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Name", Name);
            info.AddValue("Phone", Phone);
            info.AddValue("Comment", Comment);
        }
    }
}
