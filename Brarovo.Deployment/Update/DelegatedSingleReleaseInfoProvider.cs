using System;
using System.Collections.Generic;

namespace Brarovo.Deployment.Update
{
    /// <summary>One release, built by the given function on each check (none when it gives null).</summary>
    public sealed class DelegatedSingleReleaseInfoProvider : IReleaseInfoProvider
    {
        private readonly Func<DeploymentUpdateContext, Updater, ReleaseInfo> getRelease;

        public DelegatedSingleReleaseInfoProvider(Func<DeploymentUpdateContext, Updater, ReleaseInfo> getRelease)
        {
            this.getRelease = getRelease ?? throw new ArgumentNullException(nameof(getRelease));
        }

        public IEnumerable<ReleaseInfo> GetReleases(DeploymentUpdateContext context, Updater manager)
        {
            var release = getRelease(context, manager);
            return release == null ? new ReleaseInfo[0] : new[] { release };
        }
    }
}
