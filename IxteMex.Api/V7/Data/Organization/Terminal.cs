/*
 * Holds a terminal's name on top of its Entity Id and round-trips both through runtime
 * serialization by key.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	/// <summary>
	/// Entity is named without the extern alias, so it resolves through the global references,
	/// while ITerminal comes from the IxteMexApiV7 alias.
	/// </summary>
	[Serializable]
	internal sealed class Terminal : IxteMex.Api.Data.Entity, ITerminal, ISerializable
	{
		public Terminal(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		/// <summary>
		/// The Id is read inside the base call, so it is in place before Name is restored.
		/// </summary>
		private Terminal(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}
	}
}
