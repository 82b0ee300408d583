/*
 * Holds a named, coded entity keyed by a Guid and round-trips it through custom serialization: the
 * Guid goes under "Id" and reaches the Entity base constructor, while Name and Code use their own
 * keys.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class Conception : Entity, IConception
    {
        public Conception(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string Code { get; set; }

        #region Serialization

        /// <summary>
        /// The Id is read inside the base-constructor call, so the base gets the stored Guid before
        /// the body restores Name and Code. A stream with no "Id" entry makes GetValue throw
        /// SerializationException.
        /// </summary>
        private Conception(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }

        #endregion
    }
}
