/*
 * Describes a menu group of products: name, menu position, number, optional background and font
 * colours, an image flag and a fast code, all under an Id inherited from Entity. GetObjectData
 * writes eight keys and the private constructor reads the same eight back, giving Id to the base
 * first. The colour properties are nullable, so "no colour" is kept distinct from any actual
 * colour value.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.View;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class ProductGroup : Entity, IProductGroup, ISerializable {
		public ProductGroup(Guid id) : base(id) {}

        /// <summary>
        /// The runtime calls this when deserializing. BackgroundColor and FontColor are read as
        /// Color?, which requires Color to be a value type. An unset colour is written as null and
        /// comes back as null rather than as a default Color.
        /// </summary>
        private ProductGroup(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
            Name = (string) info.GetValue("Name", typeof (string));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
            Number = (string) info.GetValue("Number", typeof (string));
            BackgroundColor = (Color?) info.GetValue("BackgroundColor", typeof (Color?));
            FontColor = (Color?) info.GetValue("FontColor", typeof (Color?));
            HasMenuImage = (bool) info.GetValue("HasMenuImage", typeof (bool));
            FastCode = (string) info.GetValue("FastCode", typeof (string));
		}

		#region IProductGroup

		public string Name { get; set; }

		public int MenuIndex { get; set; }

		public string Number { get; set; }

		public Color? BackgroundColor { get; set; }

		public Color? FontColor { get; set; }

		/// <summary>
		/// HasMenuImage is only a stored flag. This class holds no image data.
		/// </summary>
		public bool HasMenuImage { get; set; }

		public string FastCode { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

        /// <summary>
        /// Each AddValue key pairs with one GetValue in the constructor above. Renaming a property
        /// without keeping its key string breaks reading data written earlier.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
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

		#endregion
	}
}
