/*
 * Holds a host terminal's settings (whether it is the main terminal, plus its culture and UI
 * culture) on top of an Entity Id, and round-trips them through runtime serialization.
 */
extern alias IxteMexApiV7;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	[Serializable]
	internal sealed class HostTerminalSettings : IxteMex.Api.Data.Entity, IHostTerminalSettings, ISerializable
	{
		public HostTerminalSettings(Guid id) : base(id)
		{
		}

		[UsedImplicitly]
		public bool IsMainTerminal { get; set; }

		/// <summary>
		/// This property is not marked NotNull; a null culture is written as null, and the cast in
		/// the constructor then yields null.
		/// </summary>
		public CultureInfo Culture { get; set; }

		public CultureInfo UICulture { get; set; }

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
		/// The Id is pulled out in the base call, so the Entity base is built before the other
		/// properties are set.
		/// </summary>
		private HostTerminalSettings(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			IsMainTerminal = (bool)info.GetValue("IsMainTerminal", typeof(bool));
			Culture = (CultureInfo)info.GetValue("Culture", typeof(CultureInfo));
			UICulture = (CultureInfo)info.GetValue("UICulture", typeof(CultureInfo));
		}
	}
}
