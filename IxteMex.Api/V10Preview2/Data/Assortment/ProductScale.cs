/*
 * Describes a product scale: a name and the size chosen by default, under an Id inherited from
 * Entity. GetObjectData writes Id, Name and DefaultSize, and the private constructor reads the
 * same three keys back.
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
	sealed class ProductScale : Entity, IProductScale, ISerializable {
		public ProductScale(Guid id) : base(id) {}

		private ProductScale(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Name = (string) info.GetValue("Name", typeof (string));
			// DefaultSize is restored as an IProductSize reference from the same serialized graph.
			// A null written here comes back as null.
			DefaultSize = (IProductSize) info.GetValue("DefaultSize", typeof (IProductSize));
		}

		#region IProductScale

		public string Name { get; set; }

		public IProductSize DefaultSize { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// The keys written must match those the constructor reads. The order of the calls is not
		/// significant.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
            info.AddValue("Name", Name);
			info.AddValue("DefaultSize", DefaultSize);
		}

		#endregion
	}
}
