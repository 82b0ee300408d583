using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Settings;
using IxteMex.Api.V4.UI;

namespace IxteMex.Api.V4
{
    /// <summary>
    /// IPluginIntegrationService of plug-in API V4 (implemented by PluginIntegrationService).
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
