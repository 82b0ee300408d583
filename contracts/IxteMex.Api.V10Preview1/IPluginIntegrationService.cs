using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Settings;

namespace IxteMex.Api
{
    public interface IPluginIntegrationService
    {
        string GetDataStorageDirectoryPath();
        string GetConfigsDirectoryPath();
        void UpdatePluginSettings(List<IPluginSettings> updatedSettings);
        Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor);
        IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease);
        string GetApplicationVersion();
        int GetMainApplicationProcessId();
    }
}
