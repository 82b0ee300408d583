/*
 * Holds a compound-item template entity keyed by a Guid, with a name, a combining flag and a
 * product scale, and round-trips it through a .NET formatter. GetObjectData writes the Id and the
 * three properties under fixed keys. The private constructor reads the same keys back and passes
 * the Id to the Entity base.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    [IdProperty(nameof(Id))]
    internal sealed class CompoundItemTemplate : Entity, ICompoundItemTemplate, ISerializable
    {
        public CompoundItemTemplate(Guid id)
            : base(id)
        {
        }

        public string Name { get; set; }

        public bool AllowProductsCombining { get; set; }

        public IProductScale Scale { get; set; }

        /// <summary>
        /// The formatter calls this constructor, not ordinary code. The Id is read inside the base
        /// call so that Entity receives it. Each key must match one written by GetObjectData, or
        /// GetValue throws.
        /// </summary>
        private CompoundItemTemplate(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            AllowProductsCombining = (bool) info.GetValue("AllowProductsCombining", typeof(bool));
            Scale = (IProductScale) info.GetValue("Scale", typeof(IProductScale));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("AllowProductsCombining", AllowProductsCombining);
            info.AddValue("Scale", Scale);
        }

        #endregion
    }
}
