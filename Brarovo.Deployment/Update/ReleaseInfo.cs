using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Deployment.Update
{
    /// <summary>
    /// A release of a component: its version and the files that make it up, each with the address it
    /// is downloaded from, the name it is stored under and its SHA-256.
    /// </summary>
    public sealed class ReleaseInfo
    {
        private ReleaseInfo(Version version, long totalSize, IReadOnlyList<(Uri Location, string LocalFileName, string Sha256)> files)
        {
            Version = version;
            TotalSize = totalSize;
            Files = files;
        }

        /// <summary>Null when the published version text is not a version.</summary>
        public Version Version { get; }

        public long TotalSize { get; }

        public IReadOnlyList<(Uri Location, string LocalFileName, string Sha256)> Files { get; }

        public static ReleaseInfo Create(string version, long totalSize, IEnumerable<(Uri Location, string LocalFileName, string Sha256)> files)
        {
            Version.TryParse(version ?? string.Empty, out var parsed);
            return new ReleaseInfo(parsed, totalSize, files.ToList());
        }
    }
}
