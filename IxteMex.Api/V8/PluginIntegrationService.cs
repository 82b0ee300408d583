extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Common;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	/// <inheritdoc cref="IPluginIntegrationService"/>
	internal sealed class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService
	{
		private readonly string configsDirectory;
		private readonly string storageDirectory;

		/// <summary>
		/// Returning null gives the remote object an infinite lease, so remoting never disconnects
		/// it while the process lives.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public PluginIntegrationService(string configsDirectory, string storageDirectory)
		{
			if (configsDirectory == null)
			{
				throw new ArgumentNullException(nameof(configsDirectory));
			}
			if (storageDirectory == null)
			{
				throw new ArgumentNullException(nameof(storageDirectory));
			}

			this.storageDirectory = storageDirectory;
			this.configsDirectory = configsDirectory;
		}

		public string GetDataStorageDirectoryPath()
		{
			return storageDirectory;
		}

		public string GetConfigsDirectoryPath()
		{
			return configsDirectory;
		}

		public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease)
		{
			return ApiVersionBase.GetSupportedApiVersions(includePrerelease).ToList();
		}

		public string GetApplicationVersion()
		{
			return EnvironmentHelper.GetMainVersion();
		}
	}
}
