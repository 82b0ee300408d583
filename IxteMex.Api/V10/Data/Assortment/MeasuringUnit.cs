/*
 * Represents a measuring unit entity with a full name, a short name and a code, and round-trips it
 * through custom serialization keyed by property name.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class MeasuringUnit : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IMeasuringUnit, ISerializable {
		public string FullName { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }

		public MeasuringUnit(global::System.Guid id) : base(id) {
		}

		/// <summary>
		/// The Id is read in the base call so the entity keeps its stored identity. Each GetValue
		/// throws if its key is absent, so the reader expects exactly the keys that GetObjectData
		/// writes.
		/// </summary>
		private MeasuringUnit(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			FullName = (string)info.GetValue("FullName", typeof(string));
			Name = (string)info.GetValue("Name", typeof(string));
			Code = (string)info.GetValue("Code", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("FullName", FullName);
			info.AddValue("Name", Name);
			info.AddValue("Code", Code);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
