using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Settings;
using IxteMex.Api.V5.UI;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// IPluginIntegrationService of plug-in API V5 (implemented by PluginIntegrationService).
    /// </summary>
    public interface IPluginIntegrationService
    {
        string GetDataStorageDirectoryPath();
        string GetConfigsDirectoryPath();
        IDisposable AddButton(Button button);
        void UpdatePluginSettings(List<IPluginSettings> updatedSettings);
        IPluginSettings GetPluginSettings(Guid pluginKey, Guid? boundEntityId);
        Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor);
    }
}
