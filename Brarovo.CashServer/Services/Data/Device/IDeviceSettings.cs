/*
 * Identifies a device and carries its autorun flag, its display name and a read-only collection of
 * generic external-device settings.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Device
{
	public interface IDeviceSettings : IFrontEntity
	{
		Guid DeviceId { get; }
		string FactoryCode { get; }
		string Description { get; }

		bool Autorun { get; }

		string FriendlyName { get; }

		IReadOnlyCollection<ExternalDeviceSetting> Settings { get; }
	}
}
