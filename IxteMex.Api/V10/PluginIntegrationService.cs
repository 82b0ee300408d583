/*
 * Exposes host services to a plug-in across a .NET remoting boundary: the folder paths fixed at
 * construction, version and process information, payment system lookup, and bulk settings updates.
 * UpdatePluginSettings validates the whole batch up front, then compares each entry with the
 * stored non-deleted settings, builds a PluginSettings record with a serialized RawValue, and
 * sends every record in one synchronous call to the front update service. A service failure
 * reaches the plug-in as PaymentSystemRegistrationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Plugins;
using Brarovo.Data;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IPluginSettings = IxteMex.Api.Data.Settings.IPluginSettings;
using RO = Brarovo.Data;

namespace IxteMex.Api.V10 {
	internal sealed partial class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService {
		/// <summary>
		/// Returning null gives the remoting object an unlimited lease, so it is not disconnected
		/// while the plug-in still holds a proxy.
		/// </summary>
		public override object InitializeLifetimeService() => null;

		/// <summary>The plug-in's configuration and data folders.</summary>
		private readonly string configsDirectory;
		private readonly string storageDirectory;

		/// <summary>
		/// Both paths are required and null throws, but empty strings are stored as given.
		/// </summary>
		public PluginIntegrationService(string configsDirectory, string storageDirectory) {
			if (configsDirectory == null)
				throw new ArgumentNullException("configsDirectory");

			if (storageDirectory == null)
				throw new ArgumentNullException("storageDirectory");

			this.storageDirectory = storageDirectory;
			this.configsDirectory = configsDirectory;
		}

		public string GetDataStorageDirectoryPath() {
			return storageDirectory;
		}

		public string GetConfigsDirectoryPath() {
			return configsDirectory;
		}

		public void UpdatePluginSettings(List<IPluginSettings> updatedSettings) {
			if (updatedSettings == null)
				throw new ArgumentNullException("updatedSettings");

			// An empty batch returns without contacting the service.
			if (updatedSettings.Count == 0)
				return;

			// All entries must share one plugin key; for example, keys A, A, B give the distinct
			// list {A, B} of count 2, and the exception names both.
			var keys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
			if (keys.Count > 1)
				throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", keys.Select(k => k.ToString()).Join(", "));

			// With a single key, distinct bound entity ids mean each (key, bound id) pair occurs
			// once; two entries for the same bound id make the set smaller than the list.
			var boundEntityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);
			if (updatedSettings.Count != boundEntityIds.Count)
				throw new PluginSettingsException("Duplicate keys found in updatedSettings.");

			var processedSettingsInfo = new List<PluginSettings>();
			foreach (var settings in updatedSettings) {
				var existingPs =
					ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(ps => ps.PluginKey == settings.PluginKey &&
						ps.BoundEntityId == settings.BoundEntityId);

				// An equal version passes, so resending the same version overwrites; only a lower
				// version than the stored one is rejected, and with no stored record any version
				// is accepted.
				if (existingPs != null && settings.Version < existingPs.Version) {
					throw new PluginSettingsException(
								"Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
								settings.PluginKey,
								settings.BoundEntityId);
				}

				// Keeping the stored record's Id ties the update to that record; a new Guid is
				// made only when none exists.
				var pluginSettings = new PluginSettings {
					Id = existingPs?.Id ?? Guid.NewGuid(),
					PluginKey = settings.PluginKey,
					BoundEntityId = settings.BoundEntityId,
					Version = settings.Version
				};

				var settingsList = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
				pluginSettings.RawValue = PluginSettingsService.Serialize(settingsList);

				processedSettingsInfo.Add(pluginSettings);
			}

			// Every entry is checked before this send, so an exception in the loop sends nothing.
			var pluginSettingsInfo = processedSettingsInfo.Select(s => new ByValue<PluginSettings>(s)).ToList();
			try {
				RO.ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(pluginSettingsInfo).CallSync();
			} catch (BrarovoServiceException ex) {
				throw new PaymentSystemRegistrationException(ex.Message);
			}
		}

		public Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor) {
			if (processor == null)
				throw new ArgumentNullException("processor");

			// SingleOrDefault throws if two non-deleted external systems share the name; no match
			// leads to the ArgumentException below.
			var paymentSystem = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<IPaymentSystem>().SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey)
				                                                          && ps.IsExternal);
			if (paymentSystem == null) {
				throw new ArgumentException("Payment processor is not registered.");
			}

			return paymentSystem.Id;
		}

		public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease) {
			return Common.ApiVersionBase.GetSupportedApiVersions(includePrerelease).ToList();
		}

		public string GetApplicationVersion() {
			return EnvironmentHelper.GetMainVersion();
		}
		
		public int GetMainApplicationProcessId() {
			return System.Diagnostics.Process.GetCurrentProcess().Id;
		}
	}
}
