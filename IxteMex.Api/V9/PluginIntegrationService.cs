/*
 * Gives plugins host facts: the two directory paths, the supported API versions, the application
 * version, the process id and a payment system id. It also validates a batch of plugin settings
 * and pushes them to the front update service. UpdatePluginSettings reads the existing not-deleted
 * settings from the server entities to reuse record ids and to refuse older versions. The whole
 * batch is checked and built before a single synchronous save call, so a validation failure sends
 * nothing.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Plugins;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Injection;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Settings;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Extensions;
using IxteMex.Localization;
using CashServerPaymentSystem = Brarovo.CashServer.Services.Data.IPaymentSystem;
using CashServerPluginSettings = Brarovo.CashServer.Services.Data.IPluginSettings;
using PluginSettingsException = IxteMexApiV9::IxteMex.Api.Exceptions.PluginSettingsException;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	/// <inheritdoc cref="IPluginIntegrationService"/>
	internal sealed partial class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService
	{
		// The two directories the constructor keeps (as V10's service declares them).
		private readonly string configsDirectory;
		private readonly string storageDirectory;

		/// <summary>
		/// In .NET remoting a null lifetime service means no lease, so this object is not collected
		/// by lease expiry while its app domain lives.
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

		#region IPluginIntegrationService Members

		/// <inheritdoc cref="IPluginIntegrationService.GetDataStorageDirectoryPath"/>
		public string GetDataStorageDirectoryPath()
		{
			return storageDirectory;
		}

		/// <inheritdoc cref="IPluginIntegrationService.GetConfigsDirectoryPath"/>
		public string GetConfigsDirectoryPath()
		{
			return configsDirectory;
		}

		/// <inheritdoc cref="IPluginIntegrationService.UpdatePluginSettings"/>
		public void UpdatePluginSettings(List<IxteMexApiV9::IxteMex.Api.Data.Settings.IPluginSettings> updatedSettings)
		{
			if (updatedSettings == null)
			{
				throw new ArgumentNullException(nameof(updatedSettings));
			}
			// An empty batch is a no-op and returns before any server lookup or call.
			if (updatedSettings.Count == 0)
			{
				return;
			}

			// Every entry must carry one plugin key. For example, keys A, A, B give two distinct
			// keys, so this throws with "A, B".
			var updatedPluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
			if (updatedPluginKeys.Count > 1)
			{
				throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.",
					updatedPluginKeys.Select(k => k.ToString()).Join(", "));
			}
			// With one plugin key, the bound entity id must identify each entry. For example, ids
			// X, X, Y give a set of 2 against a count of 3, which throws.
			var boundEntityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);
			if (updatedSettings.Count != boundEntityIds.Count)
			{
				throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
			}

			var settingsToSave = new List<PluginSettings>();
			foreach (var settings in updatedSettings)
			{
				// The lookup runs again for each entry and matches on both the plugin key and the
				// bound entity id.
				var existingSettings = ServiceFactory.Instance.ServerEntities
					.GetAllNotDeleted<CashServerPluginSettings>()
					.FirstOrDefault(ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);
				// An equal version is accepted and only a lower one is refused. With a stored
				// version 5, incoming 4 throws, while 5 or 6 passes.
				if (existingSettings != null && settings.Version < existingSettings.Version)
				{
					throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
						settings.PluginKey, settings.BoundEntityId);
				}

				// Reusing the stored Id makes the save replace that record. A fresh Guid is used
				// only when no matching settings exist.
				var settingsEntity = new PluginSettings
				{
					Id = existingSettings != null ? existingSettings.Id : Guid.NewGuid(),
					PluginKey = settings.PluginKey,
					BoundEntityId = settings.BoundEntityId,
					Version = settings.Version,
				};

				// Each setting is converted with CreateFrom and the list is serialized into
				// RawValue.
				var serializedSettings = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
				settingsEntity.RawValue = PluginSettingsService.Serialize(serializedSettings);
				settingsToSave.Add(settingsEntity);
			}

			// The whole batch is wrapped and sent in one synchronous call, after every entry has
			// passed validation.
			var byValueSettings = settingsToSave.Select(s => new ByValue<PluginSettings>(s)).ToList();
			try
			{
				ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(byValueSettings).CallSync();
			}
			catch (BrarovoServiceException ex)
			{
				// A service failure is rethrown as a registration exception that keeps only the
				// original message.
				throw new PaymentSystemRegistrationException(ex.Message);
			}
		}

		/// <inheritdoc cref="IPluginIntegrationService.GetPaymentProcessorSettingsKey"/>
		public Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor)
		{
			if (processor == null)
			{
				throw new ArgumentNullException(nameof(processor));
			}

			// The match needs the name to equal the processor's PaymentSystemKey and the system to
			// be external. SingleOrDefault throws if more than one system matches.
			var paymentSystem = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<CashServerPaymentSystem>()
				.SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
			if (paymentSystem == null)
			{
				// No matching external system gives an ArgumentException rather than an empty
				// Guid.
				throw new ArgumentException("Payment processor is not registered.");
			}

			return paymentSystem.Id;
		}

		/// <inheritdoc cref="IPluginIntegrationService.GetSupportedApiVersions"/>
		public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease)
		{
			return ApiVersionBase.GetSupportedApiVersions(includePrerelease).ToList();
		}

		/// <inheritdoc cref="IPluginIntegrationService.GetApplicationVersion"/>
		public string GetApplicationVersion()
		{
			return EnvironmentHelper.GetMainVersion();
		}

		/// <inheritdoc cref="IPluginIntegrationService.GetMainApplicationProcessId"/>
		public int GetMainApplicationProcessId()
		{
			// This returns the id of the process hosting this object.
			return Process.GetCurrentProcess().Id;
		}

		#endregion
	}
}
