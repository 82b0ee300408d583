using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.UI;

namespace IxteMex.Api.V6
{
    /// <summary>
    /// IPluginIntegrationService of plug-in API V6 (implemented by PluginIntegrationService).
    /// </summary>
    public interface IPluginIntegrationService
    {
        string GetDataStorageDirectoryPath();
        string GetConfigsDirectoryPath();
        IDisposable AddButton(Button button);
        IDisposable AddButtonOnClosedOrderView(ButtonOnClosedOrderView button);
        IDisposable AddButtonOnPastOrderView(ButtonOnPastOrderView button);
        void UpdatePluginSettings(List<IPluginSettings> updatedSettings);
        Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor);
        IPluginSettings GetPluginSettings(Guid pluginKey, Guid? boundEntityId);
    }
}
