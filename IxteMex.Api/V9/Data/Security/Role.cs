/*
 * Describes a user role with an identifier taken from Entity and a name, and serializes both by
 * hand. GetObjectData writes "Id" and "Name", and the private constructor passes the stored Id to
 * the base constructor before restoring Name.
 */
extern alias IxteMexApiV9;
using System;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V9.Data.Security
{
	/// <summary>
	/// User role
	/// </summary>
	[Serializable]
	internal sealed class Role : Entity, IRole, System.Runtime.Serialization.ISerializable, IEntity
	{
		public Role (Guid id) : base (id)
		{
		}

		/// <summary>
		/// The id is read inside the base-constructor call because the Entity base is built from it
		/// before this body runs.
		/// </summary>
		private Role(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}

        /// <summary>В сериализационный поток записываются только пригодные для передачи сущности</summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
			info.AddValue("Name", Name);
        }

        #region IRole members

		/// <summary>
		/// Role name
		/// </summary>
		public string Name { get; set; }

        #endregion

		/// <summary>
		/// Explicit IEntity member that returns the id held by the Entity base.
		/// </summary>
		Guid IEntity.Id => base.Id;
	}
}
