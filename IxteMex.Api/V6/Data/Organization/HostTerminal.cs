/*
 * Holds a host terminal entity with a Guid id, a name and a single-instance-plugins flag. It
 * round-trips through ISerializable under the keys Id, Name and SingleInstancePluginsCompatible.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class HostTerminal : Api.Data.Entity, IHostTerminal, ISerializable
    {
        public HostTerminal(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The id is read in the base-constructor call, so the Entity base is built with it before
        /// Name and the flag are read.
        /// </summary>
        private HostTerminal(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            SingleInstancePluginsCompatible = (bool) info.GetValue("SingleInstancePluginsCompatible", typeof(bool));
        }

        /// <summary>
        /// Only values added here are stored, so Id must be added explicitly. Without it, the
        /// private constructor's first GetValue would throw.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("SingleInstancePluginsCompatible", SingleInstancePluginsCompatible);
        }

        public string Name { get; set; }

        public bool SingleInstancePluginsCompatible { get; set; }
    }
}
