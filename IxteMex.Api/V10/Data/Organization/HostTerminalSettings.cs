/*
 * Per-terminal settings entity: whether it is the main terminal, plus its formatting and UI
 * cultures. It is keyed by the Guid held in the Entity base and serialized by hand along with that
 * Id.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10.Data.Organization
{
	[Serializable]
	sealed class HostTerminalSettings : IxteMex.Api.Data.Entity, IHostTerminalSettings
	{
		public HostTerminalSettings(Guid id)
			: base(id)
		{
		}

		public bool IsMainTerminal { get; set; }
		/// <summary>
		/// Culture and UICulture are added as whole CultureInfo objects, not as culture names, so
		/// the restored instances are whatever the formatter rebuilds from that object graph.
		/// </summary>
		public CultureInfo Culture { get; set; }
		public CultureInfo UICulture { get; set; }

		#region Serialization

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("IsMainTerminal", IsMainTerminal);
			info.AddValue("Culture", Culture);
			info.AddValue("UICulture", UICulture);
		}

		private HostTerminalSettings(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			IsMainTerminal = (bool)info.GetValue("IsMainTerminal", typeof(bool));
			Culture = (CultureInfo)info.GetValue("Culture", typeof(CultureInfo));
			UICulture = (CultureInfo)info.GetValue("UICulture", typeof(CultureInfo));
		}

		#endregion
	}
}
