extern alias IxteMexApiV6;
#pragma warning disable 1591

using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V6.Data.Assortment
{
    /// <summary>
    /// Menu group with display attributes. It mirrors the presentation fields of Product but
    /// carries no products.
    /// </summary>
    [Serializable]
    internal sealed class ProductGroup : Entity, IProductGroup, ISerializable, IEntity
    {
        public ProductGroup(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public int MenuIndex { get; set; }

        public string Number { get; set; }

        public Color? BackgroundColor { get; set; }

        public Color? FontColor { get; set; }

        public bool HasMenuImage { get; set; }

        /// <summary>
        /// The keys read here must match those written in GetObjectData exactly; a missing key
        /// throws during deserialization.
        /// </summary>
        private ProductGroup(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
            Number = (string)info.GetValue("Number", typeof(string));
            // Null colors mean defaults and are preserved as null through the round trip.
            BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
            HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("MenuIndex", MenuIndex);
            info.AddValue("Number", Number);
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
        }

        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
