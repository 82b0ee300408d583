/*
 * Serves one plugin's requests to the host. It returns the plugin's config and storage
 * directories, registers UI buttons whose actions run plugin code with a view manager, and saves
 * plugin settings through the front update service. It also resolves payment processor keys and
 * version strings. Each button registration is added to the plugin's resources and also returned
 * wrapped in a RemotableDisposable, so it can be removed either by the caller or along with the
 * plugin. The plugin host and both directory paths are fixed at construction and must not be null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Logging;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Ipc.Receipts;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview3.Data;
using IxteMex.Api.V7Preview3.Extensions;
using Brarovo.Common.Plugins;
using Brarovo.Data;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using IxteMex.Common.Core;
using IxteMex.Common.Plugins;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services;
using System.IO;
using Brarovo.Common.Plugins.Migrations;
using IxteMex.Api.V7Preview3.ReservationsService;
using BrarovoPluginSettings = Brarovo.Data.PluginSettings;

namespace IxteMex.Api.V7Preview3
{
    /// <summary>
    /// Service to provide requests from plugin addIn.
    /// </summary>
    internal sealed class PluginIntegrationService: MarshalByRefObject, IPluginIntegrationService
    {
        /// <summary>
        /// A null lease gives this remoted service an unlimited lifetime, so remote callers do not
        /// lose it when a default lease would expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Plugin instance.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// Returned as given by GetConfigsDirectoryPath; the path is neither checked for existence
        /// nor created here.
        /// </summary>
        private readonly string configsDirectory;

        /// <summary>
        /// Likewise returned unchanged by GetDataStorageDirectoryPath.
        /// </summary>
        private readonly string storageDirectory;

        /// <summary>
        /// Init new instance of PluginIntegrationService.
        /// </summary>
        /// <param name="plugin">The <see cref="IPluginHost"/> implementation.</param>
        /// <param name="configsDirectory">Directory for xcfg files of plugin configurations.</param>
        /// <param name="storageDirectory">Directory for plugin data.</param>
        public PluginIntegrationService(IPluginHost plugin, string configsDirectory, string storageDirectory)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }
            if (configsDirectory == null)
            {
                throw new ArgumentNullException(nameof(configsDirectory));
            }
            if (storageDirectory == null)
            {
                throw new ArgumentNullException(nameof(storageDirectory));
            }

            this.plugin = plugin;
            this.storageDirectory = storageDirectory;
            this.configsDirectory = configsDirectory;
        }

        /// <summary>
        /// Project data storage directory.
        /// </summary>
        /// <returns>Data directory path</returns>
        public string GetDataStorageDirectoryPath()
        {
            return storageDirectory;
        }

        /// <summary>
        /// Project configs directory.
        /// </summary>
        /// <returns>Configs directory path</returns>
        public string GetConfigsDirectoryPath()
        {
            return configsDirectory;
        }

        /// <summary>
        /// Add and register a button to UI.
        /// </summary>
        /// <param name="button">Button to add.</param>
        /// <returns>A resource that, when disposed, removes the button from UI</returns>
        public IDisposable AddButton(Api.UI.Button button)
        {
            // The host calls this delegate on each button press. A fresh printer and view manager
            // are created per press and disposed when PerformAction returns or throws. The host's
            // progress-bar callback is handed to the view manager.
            var add = ServiceProviderFactory.Integrations.RegisterPluginWithActionButton(button.Caption, delegate (Action<string> changeProgressBarMessage)
            {
                using (var printer = new PluginPrinter(null))
                    using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                {
                    button.PerformAction(viewManager, printer);
                }
            });

            // Registering the handle with the plugin releases the button together with the plugin,
            // and the returned wrapper lets the caller remove it sooner.
            plugin.AddResource(add);
            return new RemotableDisposable(add);
        }
        


        /// <summary>
        /// Add and register a button to UI for ClosedOrderView.
        /// </summary>
        /// <param name="button">Button to add.</param>
        /// <returns>A resource that, when disposed, removes the button from UI</returns>
        public IDisposable AddButtonOnClosedOrderView(ButtonOnClosedOrderView button)
        {
            var add = ServiceProviderFactory.Integrations.RegisterActionForClosedOrder(button.Caption, delegate (
                CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, CashServer.Services.Data.ICashRegister cashRegister, Action<string> changeProgressBarMessage)
            {
                // Host entities are projected into API objects before the plugin sees them, with a
                // new Projector made for each conversion.
                var order = new Projector().CreateFrom(baseOrder);
                var cashRegisterInfo = new Projector().CreateFrom(cashRegister);
                using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                {
                    button.PerformAction(order, cashRegisterInfo, viewManager);
                }
            });

            plugin.AddResource(add);
            return new RemotableDisposable(add);
        }

        /// <summary>
        /// Add and register a button to UI for PastOrderView.
        /// </summary>
        /// <param name="button">Button to add.</param>
        /// <returns>A resource that, when disposed, removes the button from UI.</returns>
        public IDisposable AddButtonOnPastOrderView(ButtonOnPastOrderView button)
        {            
            // Unlike the closed-order variant, only the past order's id is passed on, with no
            // order projection.
            var add = ServiceProviderFactory.Integrations.RegisterActionForPastOrder(button.Caption, 
                delegate(Guid pastOrderId, CashServer.Services.Data.ICashRegister cashRegister, Action<string> changeProgressBarMessage)
            {
                var cashRegisterInfo = new Projector().CreateFrom(cashRegister);
                using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                {
                    button.PerformAction(pastOrderId, cashRegisterInfo, viewManager);
                }
            });

            plugin.AddResource(add);
            return new RemotableDisposable(add);
        }

        public void UpdatePluginSettings(List<IPluginSettings> updatedSettings)
        {
            // All checks run before any data is sent. A null list throws, an empty list does
            // nothing, and a mixed or duplicated list is rejected whole, so no partial update goes
            // out.
            if (updatedSettings == null)
            {
                throw new ArgumentNullException(nameof(updatedSettings));
            }

            if (updatedSettings.Count == 0)
            {
                return;
            }

            // All entries must share one plugin key, so keys A, A and B fail with a message
            // listing A, B.
            var pluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
            if (pluginKeys.Count > 1)
            {
                throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.",
                    pluginKeys.Select(k => k.ToString()).Join(", "));
            }

            // With a single plugin key, a unique BoundEntityId means one entry per entity. Three
            // entries covering two entities give a set of two and throw.
            var boundEntityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);
            if (updatedSettings.Count != boundEntityIds.Count)
            {
                throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
            }

            var pluginSettings = new List<BrarovoPluginSettings>();
            foreach (var settings in updatedSettings)
            {
                // The stored record is found by scanning all non-deleted settings for the same key
                // and entity, once per entry.
                var existingSettings = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServer.Services.Data.IPluginSettings>()
                    .FirstOrDefault(ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);

                // An older version is rejected and an equal or newer one is accepted. An entry
                // with no stored record has nothing to compare against.
                if (existingSettings != null && settings.Version < existingSettings.Version)
                {
                    throw new PluginSettingsException(
                        "Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
                        settings.PluginKey, settings.BoundEntityId);
                }
                
                // Reusing the stored Id makes the save replace that record; otherwise a new Guid
                // creates one.
                var newSettings = new BrarovoPluginSettings
                {
                    Id = existingSettings?.Id ?? Guid.NewGuid(),
                    PluginKey = settings.PluginKey,
                    BoundEntityId = settings.BoundEntityId,
                    Version = settings.Version
                };

                // The individual settings are converted and serialized into RawValue, the only
                // form in which their values are sent.
                var pluginSettingsList = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
                newSettings.RawValue = PluginSettingsService.Serialize(pluginSettingsList);

                pluginSettings.Add(newSettings);
            }

            // All records go in one synchronous call, so the method returns only after the front
            // update service answers.
            var byVals = pluginSettings.Select(s => new ByValue<BrarovoPluginSettings>(s)).ToList();
            try
            {
                ServiceClientFactory.FrontUpdateService
                    .UpdatePluginSettings(byVals)
                    .CallSync();
            }
            catch (BrarovoServiceException e)
            {
                // A service failure surfaces as PaymentSystemRegistrationException carrying only
                // the original message.
                throw new PaymentSystemRegistrationException(e.Message);
            }
        }

        public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor)
        {
            if (processor == null)
            {
                throw new ArgumentNullException(nameof(processor));
            }

            // The processor matches an external payment system whose Name equals its
            // PaymentSystemKey. SingleOrDefault throws InvalidOperationException when more than
            // one matches, and no match leads to the ArgumentException below.
            var paymentSystem = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<CashServer.Services.Data.IPaymentSystem>()
                .SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);

            if (paymentSystem == null)
            {
                throw new ArgumentException("Payment processor is not registered.");
            }

            return paymentSystem.Id;
        }

        public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease)
        {
            // ToList materializes the versions into a list that can be returned through the
            // IReadOnlyList interface.
            return ApiVersion.GetSupportedApiVersions(includePrerelease).ToList();
        }

        public string GetApplicationVersion()
        {
            return EnvironmentHelper.GetMainVersion();
        }
    }
}
