using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10.Data.Organization
{
    /// <summary>
    /// Carries the server address as a plain string; nothing here checks that it is a well-formed
    /// URI.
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
        /// Deserialization constructor; the key must match the one written below.
        /// </summary>
        private TransportSettings(SerializationInfo info, StreamingContext context)
        {
            ServerUri = (string)info.GetValue("ServerUri", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("ServerUri", ServerUri);
        }

        #endregion
    }
}
