using System.Collections.Generic;

namespace Brarovo.Deployment.Update
{
    /// <summary>The result of an update check: the releases newer than the installed one, oldest first.</summary>
    public sealed class UpdateInfo
    {
        public UpdateInfo(IReadOnlyList<ReleaseInfo> applicableUpdates)
        {
            ApplicableUpdates = applicableUpdates;
        }

        public IReadOnlyList<ReleaseInfo> ApplicableUpdates { get; }
    }
}
