/*
 * Holds an entity with a Guid id, a name and a code, and round-trips it through ISerializable.
 * GetObjectData writes Id, Name and Code under named keys and the private constructor reads them
 * back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class Conception : Api.Data.Entity, IConception, ISerializable
    {
        /// <summary>
        /// Sets only the id; Name and Code start as null.
        /// </summary>
        public Conception(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The Id is read inside the base-constructor call because the Entity base needs it before
        /// the body runs. Name and Code are then read by key.
        /// </summary>
        private Conception(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            Code = (string) info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }

        public string Name { get; set; }

        public string Code { get; set; }
    }
}
