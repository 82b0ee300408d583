/*
 * Carries a read-only list of product ids across a serialization boundary. GetObjectData stores
 * the list under one key and the private constructor reads the same key back, so the two key
 * strings must stay identical.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
    internal sealed class AutoAdditionSettings : IAutoAdditionSettings, ISerializable
    {
        public AutoAdditionSettings()
        {
        }

        public IReadOnlyList<Guid> AutoAdditionProductIds { get; internal set; }

        #region Serialization

        private AutoAdditionSettings(SerializationInfo info, StreamingContext context)
        {
            // The value comes back as the runtime list object that was written, and a null list is
            // written and read as null.
            AutoAdditionProductIds = (IReadOnlyList<Guid>)info.GetValue("AutoAdditionProductIds", typeof(IReadOnlyList<Guid>));
        }
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("AutoAdditionProductIds", AutoAdditionProductIds);
        }
        #endregion
    }
}
