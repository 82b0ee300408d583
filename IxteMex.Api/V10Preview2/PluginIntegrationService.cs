/*
 * Exposes host information to plugins: plugin storage and config folder paths, supported API
 * versions, the application version and the process id. It also resolves a payment processor to
 * its registered payment system and saves plugin settings. The settings path validates the whole
 * batch first, against one plugin key, unique bound entities and versions no lower than stored
 * ones. Only then does it map each item to a backend record and send all records in one
 * synchronous call to the front update service. A validation failure throws before anything is
 * sent.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Plugins;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Settings;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Json;
using Brarovo.Data.LoyaltySystem.Dto;
using Brarovo.Framework.Common.AssemblyLoading;
using IxteMex.Api.V6;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Сервис интеграции для плагинов.
    /// </summary>
    internal sealed class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService {
        /// <summary>
        /// Both paths are fixed at construction and returned unchanged by the getters below.
        /// </summary>
        private readonly string storageDirectory;
        private readonly string configsDirectory;

        /// <summary>
        /// Используется для сохренения состояние сервиса.
        /// </summary>
        public override object InitializeLifetimeService() {
            // Under .NET Remoting a null lease never expires, so the remote proxy held by the
            // plugin stays usable for the service's whole life.
            return null;
        }

        /// <summary>
        /// Null paths are rejected here, so the getters never return null.
        /// </summary>
        public PluginIntegrationService(string configsDirectory, string storageDirectory) {
            if (configsDirectory == null) {
                throw new ArgumentNullException(nameof(configsDirectory));
            }

            if (storageDirectory == null) {
                throw new ArgumentNullException(nameof(storageDirectory));
            }

            this.storageDirectory = storageDirectory;
            this.configsDirectory = configsDirectory;
        }

        /// <summary>
        /// Получить путь к каталогу в котором лежат файлы плагинов.
        /// </summary>
        public string GetDataStorageDirectoryPath() {
            return storageDirectory;
        }

        /// <summary>
        /// Получить путь к каталогу, в котором находятся конфиги плагинов.
        /// </summary>
        public string GetConfigsDirectoryPath() {
            return configsDirectory;
        }

        public void UpdatePluginSettings(List<IxteMexApiV10::IxteMex.Api.Data.Settings.IPluginSettings> updatedSettings) {
            if (updatedSettings == null) {
                throw new ArgumentNullException(nameof(updatedSettings));
            }

            // An empty batch is a no-op, and no call reaches the front update service.
            if (updatedSettings.Count == 0) {
                return;
            }

            // A batch may touch only one plugin. Keys P1, P1, P2 give two distinct keys, so the
            // call throws and lists both.
            var pluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
            if (pluginKeys.Count > 1) {
                throw new PluginSettingsException(
                    "Multiple plugin keys found in updatedSettings: {0}.",
                    pluginKeys.Select(k => k.ToString()).Join(", "));
            }

            // With one plugin key per batch, a repeated bound entity id means the same setting
            // twice. For ids A, A, B the set holds 2 against a count of 3, so it throws.
            var settings = updatedSettings.ToHashSet(s => s.BoundEntityId);
            if (updatedSettings.Count != settings.Count) {
                throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
            }

            var backendSettings = new List<Brarovo.Data.PluginSettings>();

            foreach (IxteMexApiV10::IxteMex.Api.Data.Settings.IPluginSettings settingsObject in updatedSettings) {
                // Looks up the stored, non-deleted settings for the same plugin key and bound
                // entity, once per item, to check the version and reuse its Id.
                var existingSettings = ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>()
                    .FirstOrDefault(
                        ps => ps.PluginKey == settingsObject.PluginKey && ps.BoundEntityId == settingsObject.BoundEntityId);
                // Only a lower version is refused, so an equal version overwrites. If the stored
                // version is 5, incoming 4 throws and incoming 5 is saved.
                if (existingSettings != null && settingsObject.Version < existingSettings.Version) {
                    throw new PluginSettingsException(
                        "Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
                        settingsObject.PluginKey,
                        settingsObject.BoundEntityId);
                }

                // Reusing the stored Id makes the save replace the existing record. A fresh Guid
                // is used only when nothing is stored yet.
                var settingsToSave = new Brarovo.Data.PluginSettings {
                    Id = existingSettings?.Id ?? Guid.NewGuid(),
                    PluginKey = settingsObject.PluginKey,
                    BoundEntityId = settingsObject.BoundEntityId,
                    Version = settingsObject.Version
                };
                List<Setting> settingsToStore = settingsObject
                    .GetSettings()
                    .Select(s => s.CreateFrom())
                    .ToList();
                // The mapped settings list is stored in serialized form in RawValue.
                settingsToSave.RawValue = PluginSettingsService.Serialize(settingsToStore);
                backendSettings.Add(settingsToSave);
            }

            List<ByValue<Brarovo.Data.PluginSettings>> pluginSettings = backendSettings
                .Select(s => new ByValue<Brarovo.Data.PluginSettings>(s))
                .ToList();

            // All records go out in one synchronous call after every item has passed validation.
            try {
                ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(
                    pluginSettings).CallSync();
            } catch (BrarovoServiceException ex) {
                // A failure from the front update service reaches the caller as this exception
                // type, carrying only the original message.
                throw new PaymentSystemRegistrationException(ex.Message);
            }
        }

        public Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor) {
            if (processor == null) {
                throw new ArgumentNullException(nameof(processor));
            }

            // Matches a non-deleted external payment system whose Name equals the processor's key.
            // SingleOrDefault throws if more than one matches.
            var paymentSystem = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>()
                .SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
            // A processor with no such registered system is reported as an argument error rather
            // than returning Guid.Empty.
            if (paymentSystem == null) {
                throw new ArgumentException("Payment processor is not registered.");
            }

            return paymentSystem.Id;
        }

        public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease) {
            // Materialized into a list so the caller gets a concrete, already-evaluated
            // collection.
            return ApiVersionBase.GetSupportedApiVersions(includePrerelease).ToList();
        }

        public string GetApplicationVersion() {
            return EnvironmentHelper.GetMainVersion();
        }

        public int GetMainApplicationProcessId() {
            // This is the id of the process hosting this object, which is the main application.
            return System.Diagnostics.Process.GetCurrentProcess().Id;
        }
    }
}
