/*
 * Describes a compound item template by name, a combining flag and a product scale, keyed by the
 * entity Id, and carries it across serialization boundaries. GetObjectData stores Id with the
 * other three values. The private constructor reads Id first so it can hand it to the base entity
 * constructor before filling the properties.
 */
extern alias IxteMexApiV8;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class CompoundItemTemplate : Api.Data.Entity, ICompoundItemTemplate, ISerializable
    {
        public CompoundItemTemplate(Guid id) : base(id)
        {
        }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Name { get; set; }

        public bool AllowProductsCombining { get; set; }

        public IProductScale Scale { get; set; }

        /// <summary>
        /// Reads Id in the base call, since the entity identity must exist before the body runs;
        /// SerializationInfo.GetValue throws if the key is missing.
        /// </summary>
        private CompoundItemTemplate(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            AllowProductsCombining = (bool) info.GetValue("AllowProductsCombining", typeof (bool));
            Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("AllowProductsCombining", AllowProductsCombining);
            info.AddValue("Scale", Scale);
        }
    }
}
