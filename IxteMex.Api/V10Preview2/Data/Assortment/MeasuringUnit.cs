/*
 * Describes a unit of measure with a full name, a short name and a code, keyed by an Id inherited
 * from Entity. GetObjectData writes those four values by name, and the private constructor reads
 * them back, passing Id to the base before setting the three strings.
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
	sealed class MeasuringUnit : Entity, IMeasuringUnit, ISerializable {
		public MeasuringUnit(Guid id) : base(id) {}

		/// <summary>
		/// A null string written by GetObjectData comes back as null, because GetValue returns a
		/// null reference and the string cast accepts it.
		/// </summary>
		private MeasuringUnit(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			FullName = (string) info.GetValue("FullName", typeof (string));
			Name = (string) info.GetValue("Name", typeof (string));
			Code = (string) info.GetValue("Code", typeof (string));
		}

		#region IMeasuringUnit

		public string FullName { get; set; }

		public string Name { get; set; }

		public string Code { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// LinkDemand restricts direct callers to code that holds the serialization-formatter
		/// permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
            info.AddValue("FullName", FullName);
            info.AddValue("Name", Name);
			info.AddValue("Code", Code);
		}

		#endregion
	}
}
