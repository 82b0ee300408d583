/*
 * Holds a security role, which consists of a Guid identity and a name, and serializes both through
 * ISerializable.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Security
{
	/// <summary>Роль</summary>
	[Serializable]
	internal sealed class Role : Api.Data.Entity, IRole, ISerializable
	{
		public Role(Guid id) : base(id) {}
		/// <summary>Название</summary>
		public string Name { get; set; }

		/// <summary>
		/// The Id goes to the base constructor and Name is set in the body. A name that was written
		/// as null comes back as null.
		/// </summary>
		private Role(SerializationInfo info, StreamingContext context) : base( (Guid) info.GetValue("Id", typeof(Guid))
			) {
			Name = (string) info.GetValue("Name", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
				throw new ArgumentNullException("info");
			}
            info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		/// <summary>
		/// IEntity Implementation
		/// </summary>
	    Guid IEntity.Id => Id;
	}
}
