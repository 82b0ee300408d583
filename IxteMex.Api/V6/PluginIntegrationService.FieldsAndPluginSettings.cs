extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Plugins;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV6::IxteMex.Api.Data.Settings;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V6
{
    /// <summary>
    /// Gives one add-on its folders, buttons and stored settings; the folder paths are fixed at
    /// construction and never null.
    /// </summary>
    internal sealed partial class PluginIntegrationService
    {
        private readonly IPluginHost plugin;
        private readonly string configsDirectory;
        private readonly string storageDirectory;

#if REPEAT_OF_PLUGININTEGRATIONSERVICE_DIRECTORIES_BUTTONS_AND_SETTINGS // a repeat of PluginIntegrationService.DirectoriesButtonsAndSettings.cs's members (built there); this piece adds the fields and GetPluginSettings
        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so it stays reachable
        /// across the app-domain boundary while the add-on holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public PluginIntegrationService(IPluginHost plugin, string configsDirectory, string storageDirectory)
        {
            if (plugin == null)
                throw new ArgumentNullException("plugin");
            if (configsDirectory == null)
                throw new ArgumentNullException("configsDirectory");
            if (storageDirectory == null)
                throw new ArgumentNullException("storageDirectory");

            this.plugin = plugin;
            this.storageDirectory = storageDirectory;
            this.configsDirectory = configsDirectory;
        }

#endif
        #region IPluginIntegrationService implementation
#if REPEAT_OF_PLUGININTEGRATIONSERVICE_DIRECTORIES_BUTTONS_AND_SETTINGS // a repeat of PluginIntegrationService.DirectoriesButtonsAndSettings.cs's members (built there)

        public string GetDataStorageDirectoryPath()
        {
            return storageDirectory;
        }

        public string GetConfigsDirectoryPath()
        {
            return configsDirectory;
        }

        public IDisposable AddButton(Button button)
        {
            var resource = ApiServiceProviderFactory.Integrations.RegisterPluginWithActionButton(button.Caption, button.PerformAction);
            plugin.AddResource(resource);
            
            // Disposing the returned handle releases the button resource; it is also added to the
            // plugin host so the host holds it too.
            return new RemotableDisposable(resource);
        }

        public void UpdatePluginSettings(List<Data.Settings.IPluginSettings> updatedSettings)
        {
            if (updatedSettings == null)
                throw new ArgumentNullException("updatedSettings");

            // An empty list is accepted and sends nothing to the server.
            if (updatedSettings.Count == 0)
                return;

            //проверяем, чтобы у всех настроек было одинаковое значение ключа
            var keys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
            if (keys.Count > 1)
                throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", keys.Select(k => k.ToString()).Join(", "));

            //проверяем, чтобы не было дубликатов
            var boundEntities = updatedSettings.ToHashSet(s => s.BoundEntityId);
            if (updatedSettings.Count != boundEntities.Count)
                throw new PluginSettingsException("Duplicate keys found in updatedSettings.");

            var newSettings = new List<Brarovo.Data.PluginSettings>();
            foreach (var settings in updatedSettings)
            {
                var existing = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>()
                    .FirstOrDefault(ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);
                // Versions may only stay equal or grow: an equal version overwrites, a lower one
                // fails the whole batch before anything is sent to the server.
                if (existing != null && settings.Version < existing.Version)
                {
                    throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
                        settings.PluginKey, settings.BoundEntityId);
                }

                var dataChannelItem = new Brarovo.Data.PluginSettings
                {
                    Id = existing != null ? existing.Id : Guid.NewGuid(),
                    PluginKey = settings.PluginKey,
                    BoundEntityId = settings.BoundEntityId,
                    Version = settings.Version,
                };
                var rsSettings = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
                dataChannelItem.RawValue = PluginSettingsService.Serialize(rsSettings);
                newSettings.Add(dataChannelItem);
            }

            // Nothing is sent until every entry has passed validation, so a rejected item leaves
            // all settings unchanged.
            var serviceData = newSettings.Select(s => new ByValue<Brarovo.Data.PluginSettings>(s)).ToList();
            try
            {
                ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(serviceData).CallSync();
            }
            catch (BrarovoServiceException ex)
            {
                // Server failures reach the add-on as PaymentSystemRegistrationException, keeping
                // only the message.
                throw new PaymentSystemRegistrationException(ex.Message);
            }
        }
#endif

        public IxteMexApiV6::IxteMex.Api.Data.Settings.IPluginSettings GetPluginSettings(Guid pluginKey, Guid? boundEntityId)
        {
            var existing = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>()
                .FirstOrDefault(ps => ps.PluginKey == pluginKey && ps.BoundEntityId == boundEntityId);
            if (existing == null)
                return null;

            var rsSettings = PluginSettingsService.Deserialize(existing.RawValue)
                .Select(s => s.CreateFrom()).ToList();
            return new IxteMexApiV6::IxteMex.Api.Data.Settings.PluginSettings(existing.PluginKey, existing.BoundEntityId, existing.Version, rsSettings);
        }

#if REPEAT_OF_PLUGININTEGRATIONSERVICE_DIRECTORIES_BUTTONS_AND_SETTINGS // a repeat of PluginIntegrationService.DirectoriesButtonsAndSettings.cs's GetPaymentProcessorSettingsKey (built there)
        public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor)
        {
            if (processor == null)
                throw new ArgumentNullException("processor");

            var paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentSystem>()
                .SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
            if (paymentSystem == null)
                throw new ArgumentException("Payment processor is not registered.");

            return paymentSystem.Id;
        }
#endif

        #endregion
    }
}
