/*
 * Keeps per-terminal settings, the IsMainTerminal flag and two CultureInfo values, identified by
 * the inherited Entity Id. It serializes them through ISerializable with the Id stored under its
 * own key.
 */
extern alias IxteMexApiV9;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V9.Data.Organization
{
	[Serializable]
	sealed class HostTerminalSettings : IxteMex.Api.Data.Entity, IHostTerminalSettings, ISerializable, IEntity
	{
		public HostTerminalSettings(Guid id) : base(id)
		{
		}

		public bool IsMainTerminal { get; set; }

		/// <summary>
		/// CultureInfo is serializable, so both cultures are stored directly as values, and a null
		/// culture round-trips as null.
		/// </summary>
		public CultureInfo Culture { get; set; }

		public CultureInfo UICulture { get; set; }

		HostTerminalSettings(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			IsMainTerminal = (bool) info.GetValue("IsMainTerminal", typeof (Boolean));
			Culture = (CultureInfo) info.GetValue("Culture", typeof (CultureInfo));
			UICulture = (CultureInfo) info.GetValue("UICulture", typeof (CultureInfo));
		}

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

		/// <summary>
		/// The explicit IEntity.Id forwards to the base Id, so both views share one identifier.
		/// </summary>
		Guid IEntity.Id { get { return this.Id; } }
	}
}
