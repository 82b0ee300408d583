extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    /// <summary>
    /// Holds the products that are added to orders automatically.
    /// </summary>
    [Serializable]
    internal sealed class AutoAdditionSettings : IAutoAdditionSettings, ISerializable
    {
        public AutoAdditionSettings()
        {
        }

        /// <summary>
        /// The setter is internal, so only this assembly fills the list.
        /// </summary>
        public IReadOnlyList<Guid> AutoAdditionProductIds { get; internal set; }

        #region Serialization

        private AutoAdditionSettings(SerializationInfo info, StreamingContext context)
        {
            // The list may come back null if null was written.
            AutoAdditionProductIds = (IReadOnlyList<Guid>)info.GetValue("AutoAdditionProductIds", typeof(IReadOnlyList<Guid>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("AutoAdditionProductIds", AutoAdditionProductIds);
        }

        #endregion
    }
}
