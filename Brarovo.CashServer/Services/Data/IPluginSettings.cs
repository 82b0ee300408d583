/*
 * Plugin setting as a root entity: a plugin key, an optional bound entity id, a version number and
 * a raw string value.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Соответствует Brarovo.Data.PluginSetting
	/// </summary>
	public interface IPluginSettings : IServerEntity, IRootEntity
	{
		Guid PluginKey
		{
			get;
		}

		Guid? BoundEntityId
		{
			get;
		}

		int Version
		{
			get;
		}

		string RawValue
		{
			get;
		}
	}
}
