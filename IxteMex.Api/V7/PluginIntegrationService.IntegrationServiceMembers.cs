extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using ApiButton = IxteMexApiV7::IxteMex.Api.UI.Button;
using ApiButtonOnClosedOrderView = IxteMexApiV7::IxteMex.Api.UI.ButtonOnClosedOrderView;
using ApiButtonOnPastOrderView = IxteMexApiV7::IxteMex.Api.UI.ButtonOnPastOrderView;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Common.Plugins;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Settings;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V7;
using IxteMexApiV7::IxteMex.Api;
using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;

sealed partial class PluginIntegrationService : MarshalByRefObject, IPluginIntegrationService
{
    /// <summary>
    /// Returning null gives this remoting object an infinite lease, so the proxy held by the
    /// add-on's domain never expires while the add-on runs.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return null;
    }
    
    public PluginIntegrationService(IPluginHost plugin, string configsDirectory, string storageDirectory)
    {
        if (plugin == null) {
            throw new ArgumentNullException("plugin");
        }
        
        if (configsDirectory == null) {
            throw new ArgumentNullException("configsDirectory");
        }
        
        if (storageDirectory == null) {
            throw new ArgumentNullException("storageDirectory");
        }
        
        this.plugin = plugin;
        this.storageDirectory = storageDirectory;
        this.configsDirectory = configsDirectory;
    }

    #region IPluginIntegrationService Members

    public string GetDataStorageDirectoryPath()
    {
        return storageDirectory;
    }

    public string GetConfigsDirectoryPath()
    {
        return configsDirectory;
    }

    /// <summary>
    /// The returned handle and the host's resource list both hold the registration, so it is
    /// released either when the add-on disposes it or when the host cleans up its resources.
    /// </summary>
    public IDisposable AddButton(ApiButton button)
    {
        var buttonOnMenu = 
            Api.Common.ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(plugin.Name, button.Caption, (_, changeProgressBarMessage) => {
                // A fresh printer and view manager are made per click and disposed right after the
                // action, so neither outlives one button press.
                using (var printer = new PluginPrinter(null))
                using (PluginViewManager manager = new PluginViewManager(changeProgressBarMessage)) {
                    button.PerformAction(manager, printer);
                    return null;
                }
            });
        
        plugin.AddResource(buttonOnMenu);
        return new RemotableDisposable(buttonOnMenu);
    }
    

    public IDisposable AddButtonOnClosedOrderView(ApiButtonOnClosedOrderView button)
    {
        var buttonOnMenu = 
            Api.Common.ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(plugin.Name, button.Caption, (x, changeProgressBarMessage) => {
                // The terminal's order and cash register are projected into API types before being
                // handed to the add-on, so it never receives the internal objects.
                IOrder order = (new Projector()).CreateFrom(x.order);
                ICashRegisterInfo cashRegisterInfo = (new Projector()).CreateFrom(x.cashRegister);
                using (PluginViewManager manager = new PluginViewManager(changeProgressBarMessage)) {
                    button.PerformAction(order, cashRegisterInfo, manager);
                    return null;
                }
            });
        
        plugin.AddResource(buttonOnMenu);
        return new RemotableDisposable(buttonOnMenu);
    }

    public IDisposable AddButtonOnPastOrderView(ApiButtonOnPastOrderView button)
    {
        var buttonOnMenu =
            Api.Common.ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(plugin.Name, button.Caption, (x, changeProgressBarMessage) => {
                ICashRegisterInfo cashRegisterInfo = (new Projector()).CreateFrom(x.cashRegister);
                using (PluginViewManager manager = new PluginViewManager(changeProgressBarMessage)) {
                    button.PerformAction(x.orderId, cashRegisterInfo, manager);
                    return null;
                }
            }
        );

        plugin.AddResource(buttonOnMenu);
        return new RemotableDisposable(buttonOnMenu);
    }

    public void UpdatePluginSettings(List<IPluginSettings> updatedSettings)
    {
        if (updatedSettings == null) {
            throw new ArgumentNullException("updatedSettings");
        }
        
        // An empty list is a no-op and makes no server call.
        if (updatedSettings.Count == 0) {
            return;
        }

        // One call may carry settings for only one plugin key; mixing keys throws before anything
        // is sent.
        var allPluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
        
        if (allPluginKeys.Count > 1) {
            throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.",
                allPluginKeys.Select(k => k.ToString()).Join(", "));
        }
        
        // Each bound entity id, including null for plugin-wide settings, may appear only once, so
        // the set's size must equal the list's size.
        var allBoundEntityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);
        
        if (updatedSettings.Count != allBoundEntityIds.Count) {
            throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
        }

        var actualPluginSettingsPack = new List<PluginSettings>();
        
        foreach (var settings in updatedSettings)
        {
            // Matches the stored settings of the same plugin key whose bound entity id is equal,
            // treating two nulls as equal and null versus a value as different.
            var existingSettings = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(ps => {
                if (ps.PluginKey == settings.PluginKey) {
                    var existingId = ps.BoundEntityId;
                    var updatingId = settings.BoundEntityId;
                    if (existingId.HasValue != updatingId.HasValue) {
                        return false;
                    }
                    
                    if (!existingId.HasValue) {
                        return true;
                    }
                    
                    return existingId.GetValueOrDefault() == updatingId.GetValueOrDefault();
                }
                
                return false;
            });

            // Equal versions are accepted, so resending the same version overwrites; only a lower
            // version is rejected, and the whole batch fails before any server call.
            if (existingSettings != null && settings.Version < existingSettings.Version) {
                throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.", settings.PluginKey, settings.BoundEntityId);
            }

            var actualSettings = new PluginSettings {
                Id = existingSettings != null ? existingSettings.Id : Guid.NewGuid(),
                PluginKey = settings.PluginKey,
                BoundEntityId = settings.BoundEntityId,
                Version = settings.Version
            };

            var settingsData = settings.GetSettings().Select(s => s.CreateFrom()).ToList();

            actualSettings.RawValue = Brarovo.Common.Plugins.PluginSettingsService.Serialize(settingsData);
            
            actualPluginSettingsPack.Add(actualSettings);
        }
        
        var value = actualPluginSettingsPack.Select(s => new ByValue<PluginSettings>(s)).ToList();

        // The batch goes to the server in one synchronous call after all entries pass validation.
        try
        {
            ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(value).CallSync();
        }
        catch (BrarovoServiceException e)
        {
            // Server failures reach the add-on as this exception type, with only the message kept.
            throw new PaymentSystemRegistrationException(e.Message);
        }
    }

#if REPEAT_OF_PluginIntegrationService
    // a repeat: the built copy stands in PluginIntegrationService.cs
    public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor)
    {
        if (processor == null) {
            throw new ArgumentNullException("processor");
        }
        // SingleOrDefault throws if more than one external payment system shares the processor's
        // key.
        var paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>().SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
        
        if (paymentSystem == null) {
            throw new ArgumentException("Payment processor is not registered.");
        }
        
        return paymentSystem.Id;
    }
#endif

    public IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease)
    {
        return Api.Common.ApiVersion.GetSupportedApiVersions(includePrerelease).ToList();
    }

    public string GetApplicationVersion()
    {
        return EnvironmentHelper.GetMainVersion();
    }

    #endregion

    private readonly IPluginHost plugin;
    private readonly string storageDirectory;
    private readonly string configsDirectory;
}
