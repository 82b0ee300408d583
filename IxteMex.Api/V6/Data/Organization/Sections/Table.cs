/*
 * Represents a table in a section by its number, keyed by the Entity Id. GetObjectData and the
 * private constructor save and restore those two values under the keys "Id" and "Number".
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V6.Data.Organization.Sections {
	[Serializable]
	internal sealed class Table : Entity, ITable, System.Runtime.Serialization.ISerializable {
		#region constructor

		public Table(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		public int Number { get; set; }

		#endregion

		#region private - serialization

		private Table(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {
			// Number is unboxed straight to int, matching the int written by GetObjectData; for
			// example, table 12 is stored and restored as 12.
			Number = (int)info.GetValue("Number", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Number", Number);
		}
		
		#endregion
	}
}
