/*
 * Represents a terminal as an Entity with only a name, serializable by key: GetObjectData writes
 * Id and Name, and the private constructor restores Id through the base constructor and then sets
 * Name.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class Terminal : Entity, ITerminal, ISerializable
	{
		#region Public properties

		public string Name { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// The Guid given here becomes Id, which is what GetObjectData writes under the Id key.
		/// </summary>
		public Terminal(Guid id) : base(id)
		{ }

		#endregion


		#region ISerializable implementation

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
			// Name may be null; the reference cast passes null through unchanged.
			Name = (string)info.GetValue("Name", typeof(string));
		}
		#endregion
	}
}
