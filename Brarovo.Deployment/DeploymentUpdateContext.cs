using System;

namespace Brarovo.Deployment
{
    /// <summary>
    /// Where an update comes from: the server the terminal works with and the update settings of
    /// its config.
    /// </summary>
    public sealed class DeploymentUpdateContext
    {
        public DeploymentUpdateContext(Uri serverUrl, IDeploymentUpdateConfig config)
        {
            ServerUrl = serverUrl;
            Config = config;
        }

        public Uri ServerUrl { get; }

        public IDeploymentUpdateConfig Config { get; }

        /// <summary>
        /// An absolute download address as it is; a relative one is taken from the server
        /// (e.g. "updates/setup.exe" with "http://srv:8080/resto/" gives
        /// "http://srv:8080/resto/updates/setup.exe").
        /// </summary>
        public Uri GetFileLocationUri(string downloadUrl)
        {
            if (downloadUrl.Contains("://"))
            {
                return new Uri(downloadUrl);
            }

            var server = ServerUrl.AbsoluteUri.EndsWith("/") ? ServerUrl : new Uri(ServerUrl.AbsoluteUri + "/");
            return new Uri(server, downloadUrl.TrimStart('/'));
        }
    }
}
