extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V7.Data.Organization
{
    /// <summary>
    /// Holds only the server address, stored as a plain string.
    /// </summary>
    [Serializable]
    internal sealed class TransportSettings : ITransportSettings, ISerializable
    {
        public TransportSettings()
        {
        }

        public string ServerUri { get; set; }

        #region Serialization

        /// <summary>
        /// ServerUri is restored exactly as written, with no URI parsing or validation.
        /// </summary>
        private TransportSettings(SerializationInfo info, StreamingContext context)
        {
            ServerUri = (string)info.GetValue("ServerUri", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // A null ServerUri is written as null and read back as null.
            info.AddValue("ServerUri", ServerUri);
        }

        #endregion
    }
}
