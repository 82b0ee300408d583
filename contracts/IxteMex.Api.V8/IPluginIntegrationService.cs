using System.Collections.Generic;

namespace IxteMex.Api
{
    /// <summary>
    /// What the front offers a plug-in about itself: its folders and the API and application
    /// versions (the members V7's and V9's services share that V8's contract has the types for).
    /// </summary>
    public interface IPluginIntegrationService
    {
        string GetDataStorageDirectoryPath();

        string GetConfigsDirectoryPath();

        IReadOnlyList<string> GetSupportedApiVersions(bool includePrerelease);

        string GetApplicationVersion();
    }
}
