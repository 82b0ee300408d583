/*
 * Serializable assortment entity holding a name, a combining flag and a scale reference,
 * identified by a Guid handed to the base Entity. GetObjectData writes the Id alongside the other
 * fields. The private constructor reads "Id" inside the base call, so the identity is set before
 * the body fills in the rest.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V7.Data.Assortment
{
    [Serializable]
    internal sealed class CompoundItemTemplate : Entity, ICompoundItemTemplate, ISerializable, IEntity
    {
        public CompoundItemTemplate(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public bool AllowProductsCombining { get; set; }

        public IProductScale Scale { get; set; }

        private CompoundItemTemplate(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            AllowProductsCombining = (bool)info.GetValue("AllowProductsCombining", typeof(bool));
            Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("AllowProductsCombining", AllowProductsCombining);
            info.AddValue("Scale", Scale);
        }

        /// <summary>
        /// The explicit IEntity.Id returns the base Id, so callers going through that interface see
        /// the same value that GetObjectData stores under "Id".
        /// </summary>
        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
