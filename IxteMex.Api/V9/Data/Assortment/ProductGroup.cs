/*
 * Describes a product group's menu presentation: name, menu position, number, optional background
 * and font colours, an image flag and a fast code, plus the inherited Id. GetObjectData writes
 * each of these under a key matching the property name, and the private constructor reads them
 * back by the same keys. A key changed on only one side breaks reading of previously written data.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.View;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class ProductGroup : IxteMex.Api.Data.Entity, IProductGroup, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        /// <summary>
        /// Only the Id is assigned here; colours stay null and MenuIndex stays zero until set.
        /// </summary>
        public ProductGroup(Guid id) : base(id) { }

        public string Name { get; set; }

        public int MenuIndex { get; set; }

        public string Number { get; set; }

        public Color? BackgroundColor { get; set; }

        public Color? FontColor { get; set; }

        public bool HasMenuImage { get; set; }

        public string FastCode { get; set; }

        /// <summary>
        /// The formatter calls this. The Id is taken in the base-constructor call, so identity is
        /// fixed before the other values are read by name.
        /// </summary>
        ProductGroup(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
            Number = (string)info.GetValue("Number", typeof(string));
            // Colours are nullable; a group written with no colour reads back as null rather than
            // as a default colour.
            BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
            FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
            HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
            FastCode = (string)info.GetValue("FastCode", typeof(string));
        }

        /// <summary>
        /// Under code access security, only an immediate caller holding SerializationFormatter
        /// permission may link to this method.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("MenuIndex", MenuIndex);
            info.AddValue("Number", Number);
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
            info.AddValue("FastCode", FastCode);
        }

        /// <summary>
        /// Exposes the inherited Id through the V9 IEntity interface so both contracts agree on
        /// identity.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
