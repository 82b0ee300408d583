/*
 * Gives a plugin access to host services under the V6 API, holding the plugin host and two
 * directory paths fixed at construction. The three button methods wrap a plugin button in a legacy
 * registration callback, hand the resulting resource to the plugin host and also return it to the
 * caller in a remotable disposable. UpdatePluginSettings validates a whole batch, merges it with
 * the stored records and sends it in one synchronous call. GetPaymentProcessorSettingsKey looks up
 * a registered external payment system by key.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Plugins;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6 {
    /// <summary>
    /// Derives from MarshalByRefObject, so a caller in another application domain holds a proxy to
    /// this instance, and its calls run here.
    /// </summary>
    internal sealed class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService {
        private readonly IPluginHost plugin;
        private readonly string configsDirectory;
        private readonly string storageDirectory;

        /// <summary>
        /// All three arguments are required, so the getters below never return null.
        /// </summary>
        public PluginIntegrationService(IPluginHost plugin, string configsDirectory, string storageDirectory) {
            if (plugin == null) throw new ArgumentNullException("plugin");
            if (configsDirectory == null) throw new ArgumentNullException("configsDirectory");
            if (storageDirectory == null) throw new ArgumentNullException("storageDirectory");
            this.plugin = plugin;
            this.storageDirectory = storageDirectory;
            this.configsDirectory = configsDirectory;
        }

        #region IPluginIntegrationService impl

        public string GetDataStorageDirectoryPath() {
            return storageDirectory;
        }

        public string GetConfigsDirectoryPath() {
            return configsDirectory;
        }

        public IDisposable AddButton(UI.Button button) {
            // The registry passes the callback two arguments; the first is ignored. A printer
            // built with null and a view manager built from changeMessage exist only for the
            // duration of PerformAction and are disposed afterwards. The callback always returns
            // null.
            var buttonResource = ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(plugin.Name, button.Caption, (_, changeMessage) => {
                using (var printer = new PluginPrinter(null))
                using (var viewManager = new PluginViewManager(changeMessage)) {
                    button.PerformAction(viewManager, printer);
                    return null;
                }
            }, null);
            plugin.AddResource(buttonResource);
            // The disposable wraps the same resource that was just given to the plugin host.
            return new RemotableDisposable(buttonResource);
        }

        public IDisposable AddButtonOnClosedOrderView(UI.ButtonOnClosedOrderView button) {
            // The registry supplies a pair: Item1 is projected into the order and Item2 into the
            // device before the button runs.
            var buttonResource = ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(plugin.Name, button.Caption, (x, changeMessage) => {
                using (var viewManager = new PluginViewManager(changeMessage)) {
                    var order = new Projector().CreateFrom(x.Item1);
                    var device = new Projector().CreateFrom(x.Item2);
                    button.PerformAction(order, device, viewManager);
                    return null;
                }
            }, null);
            plugin.AddResource(buttonResource);
            return new RemotableDisposable(buttonResource);
        }

        public IDisposable AddButtonOnPastOrderView(UI.ButtonOnPastOrderView button) {
            // Unlike the closed-order button, only Item2 is projected; Item1 goes to the button
            // unchanged.
            var buttonResource = ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(plugin.Name, button.Caption, (x, changeMessage) => {
                using (var viewManager = new PluginViewManager(changeMessage)) {
                    var device = new Projector().CreateFrom(x.Item2);
                    button.PerformAction(x.Item1, device, viewManager);
                    return null;
                }
            }, null);
            plugin.AddResource(buttonResource);
            return new RemotableDisposable(buttonResource);
        }

        public void UpdatePluginSettings(List<IxteMexApiV6::IxteMex.Api.Data.Settings.IPluginSettings> updatedSettings) {
            if (updatedSettings == null) throw new ArgumentNullException("updatedSettings");

            // An empty list is a no-op, so no service call is made.
            if (updatedSettings.Count == 0) return;

            // Every entry must share one plugin key. For keys A, A and B, the call throws and the
            // message lists "A, B".
            var pluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
            if (pluginKeys.Count > 1) {
                throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", pluginKeys.Select(k => k.ToString()).Join(", "));
            }

            // With a single plugin key, unique BoundEntityIds mean unique key/id pairs. For ids X,
            // X and Y, the set holds 2 values against 3 entries, so the call throws.
            var distinctIdCount = updatedSettings.ToHashSet(s => s.BoundEntityId).Count;
            if (updatedSettings.Count != distinctIdCount) {
                throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
            }

            var dataSettingsList = new List<Brarovo.Data.PluginSettings>();

            foreach (var settings in updatedSettings) {
                // Each entry is matched against every non-deleted stored setting with the same
                // plugin key and bound entity.
                var existingSettings = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(
                    ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);
                // Only a lower version is rejected. Against a stored version of 5, an incoming 5
                // passes and a 4 throws. All checks run before anything is sent, so one failing
                // entry sends nothing.
                if (existingSettings != null && settings.Version < existingSettings.Version) {
                    throw new PluginSettingsException(
                        "Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
                        settings.PluginKey,
                        settings.BoundEntityId);
                }

                // Reusing the stored Id makes the update overwrite that record; a new Guid creates
                // one.
                var dataSettings = new Brarovo.Data.PluginSettings {
                    Id = (existingSettings != null) ? existingSettings.Id : Guid.NewGuid(),
                    PluginKey = settings.PluginKey,
                    BoundEntityId = settings.BoundEntityId,
                    Version = settings.Version,
                };

                // Each setting is converted to its legacy form before serialization into RawValue.
                var legacySettings = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
                dataSettings.RawValue = PluginSettingsService.Serialize(legacySettings);

                dataSettingsList.Add(dataSettings);
            }

            var updated = dataSettingsList.Select(s => new ByValue<Brarovo.Data.PluginSettings>(s)).ToList();

            try {
                // CallSync blocks until the service answers. A service error is rethrown as
                // PaymentSystemRegistrationException with only its message kept.
                Brarovo.Data.ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(updated).CallSync();
            } catch (BrarovoServiceException e) {
                throw new PaymentSystemRegistrationException(e.Message);
            }
        }

        public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor) {
            if (processor == null) throw new ArgumentNullException("processor");
            // SingleOrDefault throws if more than one external system has the same name. A missing
            // match becomes the ArgumentException below.
            var existingPaymentSystem = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>().SingleOrDefault(
                ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
            if (existingPaymentSystem == null) throw new ArgumentException("Payment processor is not registered.");
            return existingPaymentSystem.Id;
        }
        #endregion

        #region Overridden object methods
        /// <summary>
        /// A null lease means the remoting infrastructure never expires this object while proxies
        /// to it exist.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }
        #endregion

    }
}
