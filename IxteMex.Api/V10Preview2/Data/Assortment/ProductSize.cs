/*
 * Describes one product size with a display name, a kitchen name and a menu position, under an Id
 * inherited from Entity. GetObjectData writes the four values under string keys, and the private
 * constructor reads them back, passing Id to the Entity base.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class ProductSize : Entity, IProductSize, ISerializable {
		public ProductSize(Guid id) : base(id) {}

		/// <summary>
		/// MenuIndex is unboxed to int, so it always has a value after deserialization, 0 when 0
		/// was written.
		/// </summary>
		private ProductSize(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Name = (string) info.GetValue("Name", typeof (string));
			KitchenName = (string) info.GetValue("KitchenName", typeof (string));
			MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
		}

		#region IProductSize

		public string Name { get; set; }

		public string KitchenName { get; set; }

		public int MenuIndex { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// LinkDemand limits direct callers to code holding the serialization-formatter permission.
		/// Values are stored by key, not by position.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
            info.AddValue("KitchenName", KitchenName);
			info.AddValue("MenuIndex", MenuIndex);
		}

		#endregion
	}
}
