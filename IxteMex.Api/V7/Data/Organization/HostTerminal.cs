extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Organization;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	/// <summary>
	/// Serializes the terminal's identifier through the base Entity and its own two fields.
	/// </summary>
	[Serializable]
	internal sealed class HostTerminal : IxteMex.Api.Data.Entity, IHostTerminal, ISerializable
	{
		public HostTerminal(Guid id) : base(id)
		{
		}

		private HostTerminal(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Name = (string) info.GetValue("Name", typeof(string));
			SingleInstancePluginsCompatible = (bool) info.GetValue("SingleInstancePluginsCompatible", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("SingleInstancePluginsCompatible", SingleInstancePluginsCompatible);
		}

		public string Name { get; set; }

		public bool SingleInstancePluginsCompatible { get; set; }
	}
}
