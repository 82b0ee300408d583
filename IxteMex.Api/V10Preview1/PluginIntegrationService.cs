/*
 * Serves host information and settings storage to a plugin over remoting: the storage and config
 * paths, the host version, supported API versions and process id, and the id of a registered
 * external payment system. UpdatePluginSettings checks that a batch has one plugin key and unique
 * bound entities. It then merges each entry with its stored record, serializes the settings and
 * sends the whole batch to the front update service in one synchronous call.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AdvancedRpcLib;
using Brarovo.Common.Plugins;
using Brarovo.CrossPlatformUtils.Configuration;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Api.Common;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService
	{
		/// <summary>
		/// Returning null gives this remoted object an infinite lease, so a plugin's proxy does not
		/// expire while the host runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public PluginIntegrationService(string configsDirectory, string storageDirectory)
		{
			if (configsDirectory == null)
			{
				throw new ArgumentNullException("configsDirectory");
			}
			if (storageDirectory == null)
			{
				throw new ArgumentNullException("storageDirectory");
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

		public void UpdatePluginSettings(List<IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.IPluginSettings> updatedSettings)
		{
			if (updatedSettings == null)
			{
				throw new ArgumentNullException("updatedSettings");
			}
			if (updatedSettings.Count == 0)
			{
				return;
			}
			List<Guid> list = updatedSettings.Select((IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.IPluginSettings s) => s.PluginKey).Distinct().ToList();
			// A batch may target only one plugin; two distinct keys throw, and the message lists
			// both keys joined by commas.
			if (list.Count > 1)
			{
				throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", new object[]
				{
					(from k in list
					select k.ToString()).Join(", ")
				});
			}
			HashSet<Guid?> hashSet = updatedSettings.ToHashSet((IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.IPluginSettings s) => s.BoundEntityId);
			// With one plugin key, a repeated BoundEntityId means the same setting twice; null
			// counts as one value, so bound ids A, A, null give a set of 2 against a count of 3
			// and throw.
			if (updatedSettings.Count != hashSet.Count)
			{
				throw new PluginSettingsException("Duplicate keys found in updatedSettings.", Array.Empty<object>());
			}
			List<PluginSettings> settings = new List<PluginSettings>();
			using (List<IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.IPluginSettings>.Enumerator enumerator = updatedSettings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.IPluginSettings pluginSettings = enumerator.Current;
					// Stored records are matched on plugin key plus bound entity, the same pair
					// checked for uniqueness above.
					Brarovo.CashServer.Services.Data.IPluginSettings settings2 = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault((Brarovo.CashServer.Services.Data.IPluginSettings ps) => ps.PluginKey == pluginSettings.PluginKey && ps.BoundEntityId == pluginSettings.BoundEntityId);
					// Older versions are rejected and equal ones allowed: with stored version 5,
					// incoming 4 throws, while 5 or 6 overwrites.
					if (settings2 != null && pluginSettings.Version < settings2.Version)
					{
						throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.", new object[]
						{
							pluginSettings.PluginKey,
							pluginSettings.BoundEntityId
						});
					}
					// Reusing the stored Id makes the update replace the existing record; a new
					// Guid is used only when nothing matched.
					PluginSettings pluginSettings2 = new PluginSettings
					{
						Id = ((settings2 != null) ? settings2.Id : Guid.NewGuid()),
						PluginKey = pluginSettings.PluginKey,
						BoundEntityId = pluginSettings.BoundEntityId,
						Version = pluginSettings.Version
					};
					List<Brarovo.Common.Plugins.Setting> systemSettings = (from s in pluginSettings.GetSettings()
					select s.CreateFrom()).ToList();
					// Each API setting is converted to the system Setting type, and the whole list
					// is stored as one serialized value.
					pluginSettings2.RawValue = PluginSettingsService.Serialize(systemSettings);
					settings.Add(pluginSettings2);
				}
			}
			// All entries go out wrapped in ByValue in one call, so nothing is sent if any entry
			// failed the checks above.
			List<ByValue<PluginSettings>> settingsToSend = (from s in settings
			select new ByValue<PluginSettings>(s)).ToList<ByValue<PluginSettings>>();
			try
			{
                ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(settingsToSend).CallSync();
			}
			catch (BrarovoServiceException ex)
			{
				// Service failures reach the plugin as PaymentSystemRegistrationException carrying
				// only the original message.
				throw new PaymentSystemRegistrationException(ex.Message, Array.Empty<object>());
			}
		}

		public Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor)
		{
			if (processor == null)
			{
				throw new ArgumentNullException("processor");
			}
			// Matches the processor's key by name among external, non-deleted payment systems;
			// SingleOrDefault throws if more than one matches, and no match throws
			// ArgumentException below.
			Brarovo.CashServer.Services.Data.IPaymentSystem paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>().SingleOrDefault((Brarovo.CashServer.Services.Data.IPaymentSystem ps) => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
			if (paymentSystem == null)
			{
				throw new ArgumentException("Payment processor is not registered.");
			}
			return paymentSystem.Id;
		}

		public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease)
		{
			return ApiVersionBase.GetSupportedApiVersions(includePrerelease).ToList();
		}

		public string GetApplicationVersion()
		{
			return EnvironmentHelper.GetMainVersion();
		}

		public int GetMainApplicationProcessId()
		{
			// Returns the id of the process running this object, which for a plugin calling
			// through a proxy is the host process.
			return Process.GetCurrentProcess().Id;
		}

		private readonly string storageDirectory;

		private readonly string configsDirectory;
	}
}
