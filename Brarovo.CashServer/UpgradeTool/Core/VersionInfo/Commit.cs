using System;

namespace Brarovo.CashServer.UpgradeTool.Core.VersionInfo
{
    /// <summary>
    /// BRARATRO version where the upgrade rule appeared
    /// Commit => Branch
    /// </summary>
    internal sealed class Commit
    {
        /// <summary>
        /// BRARATRO Automation image version in braratro trunk branch where upgrade rule appeared
        /// </summary>
        private readonly BraratroVersion publicationVersion;

        /// <summary>
        /// Commit index in publicationVersion release branch
        /// </summary>
        private readonly int revision;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="publicationVersion">BRARATRO Automation version where upgrade rule appeared</param>
        /// <param name="revision">Commit index in publicationVersion release branch (positive value)</param>
        /// <exception cref="ArgumentNullException"><paramref name="publicationVersion"/> equals null</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="revision"/> less than zero</exception>
        /// <exception cref="ArgumentException">Revision of <paramref name="publicationVersion"/> less than <paramref name="revision"/></exception>
        internal Commit(BraratroVersion publicationVersion, int revision)
        {
            // Both fields are required; a commit without a publication version cannot be placed in
            // version order.
            if (publicationVersion == null)
                throw new ArgumentNullException("publicationVersion");
            // Zero is rejected as well as negatives, so the smallest accepted revision is 1.
            if (revision <= 0)
                throw new ArgumentOutOfRangeException("revision", revision, "commit revision must be positive value");
            if (publicationVersion.Revision < revision)
                throw new ArgumentException("Commit revision must be less or equal to publication version revision", "revision");

            this.publicationVersion = publicationVersion;
            this.revision = revision;
        }

        /// <summary>
        /// BRARATRO Automation version where upgrade rule appeared
        /// </summary>
        internal BraratroVersion PublicationVersion => publicationVersion;

        /// <summary>
        /// Commit index in publicationVersion release branch (positive value)
        /// </summary>
        internal int Revision => revision;
    }
}
