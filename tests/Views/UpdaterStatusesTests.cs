using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Deployment;
using Brarovo.Deployment.Update;
using Xunit;

namespace Brarovo.Tests.Views
{
    public sealed class UpdaterStatusesTests
    {
        /// <summary>
        /// One Updater serves the update screen (UpdateAsync, which shows the chosen version) and the
        /// cash server's downloader (EnsureUpdateOnStorage, whose status switch knows no SetVersion):
        /// only the screen's path reports SetVersion.
        /// </summary>
        [Fact]
        public void OnlyTheScreensUpdateReportsTheChosenVersion()
        {
            var updater = new Updater(RmsComponentType.Front);
            updater.RegisterReleaseProvider(new DelegatedSingleReleaseInfoProvider(
                (context, manager) => ReleaseInfo.Create("999.1", 0, new (Uri, string, string)[0])));
            var statuses = new List<UpdaterStatusType>();
            updater.UpdaterStatusChanged += (sender, e) => statuses.Add(e.UpdaterStatus);
            var updateContext = new DeploymentUpdateContext(new Uri("http://localhost/"), null);

            var release = updater.GetUpdateInfoAsync(updateContext).Result.ApplicableUpdates.Single();
            updater.EnsureUpdateOnStorage(updateContext, release).Wait();
            Assert.DoesNotContain(UpdaterStatusType.SetVersion, statuses);

            statuses.Clear();
            Assert.True(updater.UpdateAsync(updateContext).Result);
            Assert.Equal(UpdaterStatusType.SetVersion, statuses[1]);
            Assert.Equal("999.1", updater.Version);
        }
    }
}
