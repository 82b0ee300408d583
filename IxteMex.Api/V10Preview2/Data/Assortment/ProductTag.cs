/*
 * Describes a product tag: a text value and the tag group it belongs to, under an Id inherited
 * from Entity. GetObjectData writes Id, Value and Group, and the private constructor reads the
 * same keys back, restoring Group as an object reference.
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
	sealed class ProductTag : Entity, IProductTag, ISerializable {
		public ProductTag(Guid id) : base(id) {}

		private ProductTag(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Value = (string) info.GetValue("Value", typeof (string));
			// Group is restored as a whole IProductTagGroup from the serialized graph, not looked
			// up by Id.
			Group = (IProductTagGroup) info.GetValue("Group", typeof (IProductTagGroup));
		}

		#region IProductTag

		public string Value { get; set; }

		public IProductTagGroup Group { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// The three keys written here are the three the constructor above reads.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Value", Value);
            info.AddValue("Group", Group);
		}

		#endregion
	}
}
