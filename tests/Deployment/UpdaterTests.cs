using System;
using System.Linq;
using Brarovo.Deployment;
using Brarovo.Deployment.Update;
using Xunit;

namespace Brarovo.Tests.Deployment
{
    /// <summary>
    /// The cash server downloads only a release newer than its own installed version.
    /// </summary>
    public class UpdaterTests
    {
        [Fact]
        public void OnlyAReleaseNewerThanTheInstalledVersionApplies()
        {
            var updater = new Updater(RmsComponentType.CashServer, new Version(5, 5, 0, 0));
            foreach (var version in new[] { "5.4.0.0", "5.5.0.0", "5.6.0.0" })
                updater.RegisterReleaseProvider(new DelegatedSingleReleaseInfoProvider(
                    (context, manager) => ReleaseInfo.Create(version, 0, new (Uri, string, string)[0])));

            var info = updater.GetUpdateInfoAsync(new DeploymentUpdateContext(new Uri("http://server/"), null)).Result;

            Assert.Equal(new[] { new Version(5, 6, 0, 0) }, info.ApplicableUpdates.Select(release => release.Version));
        }
    }
}
