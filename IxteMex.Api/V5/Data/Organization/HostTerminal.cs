extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;

namespace IxteMex.Api.V5.Data.Organization
{
	/// <summary>
	/// V5's HostTerminal, as V6's/V8's (written for V5's OperationService, which builds it).
	/// </summary>
	[Serializable]
	internal sealed class HostTerminal : IHostTerminal, ISerializable
	{
		public HostTerminal()
		{
		}

		public bool SingleInstancePluginsCompatible { get; set; }

		private HostTerminal(SerializationInfo info, StreamingContext context)
		{
			SingleInstancePluginsCompatible = (bool)info.GetValue("SingleInstancePluginsCompatible", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("SingleInstancePluginsCompatible", SingleInstancePluginsCompatible);
		}
	}
}
