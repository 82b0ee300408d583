/*
 * Minimal terminal entity: a Name on top of the Entity base's Guid, serialized by hand under the
 * Id and Name keys. The Id is read in the base-constructor call so the base is set before the body
 * assigns Name.
 */
using IxteMex.Api.Data.Organization;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace IxteMex.Api.V10.Data.Organization
{
    using Entity = IxteMex.Api.Data.Entity;

	[Serializable]
	sealed class Terminal : Entity, ITerminal
	{
		public Terminal(Guid id)
			: base(id)
		{
		}

		public string Name { get; set; }

		#region Serialization

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		private Terminal(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}

		#endregion
	}
}
