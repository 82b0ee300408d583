/*
 * Represents a named terminal identified by the inherited Entity Id, and round-trips that Id and
 * the name through key-based serialization.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V9.Data.Organization
{
	[Serializable]
	sealed class Terminal : IxteMex.Api.Data.Entity, ITerminal, ISerializable
	{
		public Terminal(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		/// <summary>
		/// The Id is read in the base-constructor call because the base stores it only through its
		/// constructor. A missing Name key makes GetValue throw SerializationException.
		/// </summary>
		Terminal(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string) info.GetValue("Name", typeof (String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		Guid IEntity.Id { get { return this.Id; } }
	}
}
