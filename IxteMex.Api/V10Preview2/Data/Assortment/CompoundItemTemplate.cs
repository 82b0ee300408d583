/*
 * Describes a template for compound items: a name, a flag for combining products, and the product
 * scale it uses. Serialization is hand-written: GetObjectData writes Id, Name,
 * AllowProductsCombining and Scale, and the private constructor reads those four keys back,
 * handing Id to the Entity base first.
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
	sealed class CompoundItemTemplate : Entity, ICompoundItemTemplate, ISerializable {
		public CompoundItemTemplate(Guid id) : base(id) {}

		/// <summary>
		/// The base constructor takes the Guid read from the Id key, so the Id of the restored
		/// template matches the one written.
		/// </summary>
		private CompoundItemTemplate(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Name = (string) info.GetValue("Name", typeof (string));
			AllowProductsCombining = (bool) info.GetValue("AllowProductsCombining", typeof (bool));
			Scale = (IProductScale) info.GetValue("Scale", typeof (IProductScale));
		}

		#region ICompoundItemTemplate

		public string Name { get; set; }

		public bool AllowProductsCombining { get; set; }

		/// <summary>
		/// Scale is stored as an interface reference. It is serialized as part of the same object
		/// graph, not as an Id.
		/// </summary>
		public IProductScale Scale { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("AllowProductsCombining", AllowProductsCombining);
			info.AddValue("Scale", Scale);
		}

		#endregion
	}
}
