extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Plugins;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Settings;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework.Data;
using Brarovo.Data.V3;

using IxteMex.Api.Common;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService
	{
#if REPEAT_OF_PluginIntegrationService
		// a repeat: the built copy stands in PluginIntegrationService.IntegrationServiceMembers.cs
		public override object InitializeLifetimeService()
		{
			// Returning null gives this remoting object an unlimited lease, so add-ons in another
			// app domain can keep calling it without it being collected.
			return null;
		}
#endif

		/// <summary>
		/// Both folders are required; a null either way throws before any field is set.
		/// </summary>
		public PluginIntegrationService(string configsDirectory, string storageDirectory)
		{
			if (configsDirectory == null) throw new ArgumentNullException("configsDirectory");
			if (storageDirectory == null) throw new ArgumentNullException("storageDirectory");
			this.storageDirectory = storageDirectory;
			this.configsDirectory = configsDirectory;
		}

#if REPEAT_OF_PluginIntegrationService
		// a repeat: the built copy stands in PluginIntegrationService.IntegrationServiceMembers.cs
		public string GetDataStorageDirectoryPath()
		{
			return storageDirectory;
		}

		public string GetConfigsDirectoryPath()
		{
			return configsDirectory;
		}
#endif

#if REPEAT_OF_PluginIntegrationService
		// a repeat: the built copy stands in PluginIntegrationService.IntegrationServiceMembers.cs
		public void UpdatePluginSettings(List<IxteMexApiV7::IxteMex.Api.Data.Settings.IPluginSettings> updatedSettings)
		{
			if (updatedSettings == null) throw new ArgumentNullException("updatedSettings");
			// An empty batch returns without contacting the server.
			if (updatedSettings.Count == 0) return;

			// A batch must belong to exactly one add-on; mixed plugin keys reject the whole call
			// before anything is sent.
			var pluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
			if (pluginKeys.Count > 1)
				throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", pluginKeys.Select(k => k.ToString()).Join(", "));
			// Within that one key, each bound entity may appear once; a repeated BoundEntityId
			// makes the set smaller than the list and fails the batch.
			var updatedKeys = updatedSettings.ToHashSet(s => s.BoundEntityId);
			if (updatedSettings.Count!= updatedKeys.Count)
				throw new PluginSettingsException("Duplicate keys found in updatedSettings.");

			var byValueList = new List<PluginSettings>();
			foreach (var settings in updatedSettings)
			{
				var existing = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);
				// Older versions are refused but an equal version is accepted, so resending the
				// same version overwrites the stored values.
				if (existing != null && settings.Version < existing.Version) throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.", settings.PluginKey, settings.BoundEntityId);

				PluginSettings newEntityData = new PluginSettings
				{
					Id = existing != null ? existing.Id : Guid.NewGuid(),
					PluginKey = settings.PluginKey,
					BoundEntityId = settings.BoundEntityId,
					Version = settings.Version
				};

				var settingsList = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
				newEntityData.RawValue = PluginSettingsService.Serialize(settingsList);
				byValueList.Add(newEntityData);
			}
			var newEntities = byValueList.Select(s => new ByValue<PluginSettings>(s)).ToList();

			try
			{
				// All entries go in a single synchronous call, and a server failure surfaces as a
				// PaymentSystemRegistrationException carrying the server message.
				ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(newEntities).CallSync();
			}
			catch (BrarovoServiceException e)
			{
				throw new PaymentSystemRegistrationException(e.Message);
			}
		}
#endif

		public Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor)
		{
			if (processor == null)
			{
				throw new ArgumentNullException("processor");
			}

			// Only external, not deleted payment systems match; SingleOrDefault throws if more
			// than one has this name.
			var paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentSystem>().SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
			if (paymentSystem == null)
			{
				throw new ArgumentException("Payment processor is not registered.");
			}
			return paymentSystem.Id;
		}

#if REPEAT_OF_PluginIntegrationService
		// a repeat: the built copy stands in PluginIntegrationService.IntegrationServiceMembers.cs
		public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease) => ApiVersionBase.GetSupportedApiVersions(includePrerelease).ToList();

		public string GetApplicationVersion() => EnvironmentHelper.GetMainVersion();
#endif
	}
}
