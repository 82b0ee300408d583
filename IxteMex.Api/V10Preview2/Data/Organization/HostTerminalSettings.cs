/*
 * Describes one host terminal's settings: an Entity keyed by Guid that records whether it is the
 * main terminal and which culture and UI culture it uses. Serialization writes the Id plus the
 * three properties, and the private constructor passes the restored Id to the base before filling
 * in the rest.
 */
extern alias IxteMexApiV10;
using System;
using System.Globalization;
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
	internal sealed class HostTerminalSettings : Entity, IHostTerminalSettings, ISerializable
	{
		#region Public properties
		
		public bool IsMainTerminal { get; set; }
		
		public CultureInfo Culture { get; set; }
		
		public CultureInfo UICulture { get; set; }

		#endregion

		#region Constructors

		public HostTerminalSettings(Guid id) : base(id)
		{
		}

		#endregion


		#region ISerializable implementation

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("IsMainTerminal", IsMainTerminal);
			// Both cultures are written as CultureInfo objects and may be null; a null comes back
			// as null through the reference casts.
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
