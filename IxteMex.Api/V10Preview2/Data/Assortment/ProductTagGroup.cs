/*
 * Describes a tag group that has only a name and an Id inherited from Entity. It round-trips
 * through ISerializable with the keys "Id" and "Name", written in GetObjectData and read in the
 * private constructor.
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
	sealed class ProductTagGroup : Entity, IProductTagGroup, ISerializable {
		public ProductTagGroup(Guid id) : base(id) {}

		/// <summary>
		/// Id is unboxed inside the base-constructor call so that Entity is built before Name is
		/// set.
		/// </summary>
		private ProductTagGroup(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Name = (string) info.GetValue("Name", typeof (string));
		}

		#region IProductTagGroup

		public string Name { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// Keys must stay identical to those read above, or GetValue throws when this object is
		/// deserialized.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
            info.AddValue("Name", Name);
		}

		#endregion
	}
}
