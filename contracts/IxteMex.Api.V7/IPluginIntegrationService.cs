using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    /// <summary>
    /// What the front offers a plug-in about itself: its folders, its stored settings, the
    /// buttons it adds to the front's menus, and the API and application versions.
    /// </summary>
    public interface IPluginIntegrationService
    {
        string GetDataStorageDirectoryPath();

        string GetConfigsDirectoryPath();

        IDisposable AddButton(Button button);

        IDisposable AddButtonOnClosedOrderView(ButtonOnClosedOrderView button);

        IDisposable AddButtonOnPastOrderView(ButtonOnPastOrderView button);

        void UpdatePluginSettings(List<IPluginSettings> updatedSettings);

        Guid GetPaymentProcessorSettingsKey(IPaymentProcessor processor);

        IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease);

        string GetApplicationVersion();
    }
}
