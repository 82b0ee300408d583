/*
 * Compound-item template entity behind ICompoundItemTemplate, serialized by hand through
 * ISerializable. GetObjectData stores the inherited Id, a name, a combining flag and a scale
 * reference, and the private constructor restores them from the same keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class CompoundItemTemplate : Entity, ICompoundItemTemplate, ISerializable 
    {
        public CompoundItemTemplate(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public bool AllowProductsCombining { get; set; }

        public IProductScale Scale { get; set; }

        /// <summary>
        /// Id is passed to the Entity base before the body runs. A missing key at any step throws
        /// SerializationException.
        /// </summary>
        private CompoundItemTemplate(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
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
            // Scale is written as a reference. Any non-null scale object must be serializable, or
            // GetObjectData's output cannot be written.
            info.AddValue("Scale", Scale);
        }
    }
}
