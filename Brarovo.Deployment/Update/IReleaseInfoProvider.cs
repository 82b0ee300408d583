using System.Collections.Generic;

namespace Brarovo.Deployment.Update
{
    /// <summary>A source of the releases an <see cref="Updater"/> may install.</summary>
    public interface IReleaseInfoProvider
    {
        IEnumerable<ReleaseInfo> GetReleases(DeploymentUpdateContext context, Updater manager);
    }
}
