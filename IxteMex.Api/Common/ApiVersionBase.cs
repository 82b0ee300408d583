/*
 * Keeps a process-wide set of plugin API version strings and answers whether a version is
 * accepted. AddApiVersion creates the set on first call, seeded with the "No" marker, so the other
 * two methods rely on at least one AddApiVersion call having run first. "V7" bypasses the set and
 * is accepted only when a marker file sits beside the executing assembly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reflection;
using JetBrains.Annotations;

namespace IxteMex.Api.Common
{
    public class ApiVersionBase
    {
        public const string No = "No";

        private const string VCurrent = "V10";

        [NotNull]
        private static HashSet<string> supportedApiVersions;

        [CanBeNull]
        private static bool? isApiV7ExtendedSupportEnabled;

        [UsedImplicitly]
        protected static Unit AddApiVersion([NotNull] string apiVersion)
        {
            if (supportedApiVersions == null)
            {
                supportedApiVersions = new HashSet<string>
                {
                    No
                };
            }

            supportedApiVersions.Add(apiVersion);

            return Unit.Default;
        }

        [Pure]
        [UsedImplicitly]
        public static bool IsSupportedApiVersion([NotNull] string apiVersion)
        {
            if (apiVersion == "V7")
            {
                // The file check runs once and its result is cached for the process, so adding or
                // removing the file later has no effect until restart.
                if (!isApiV7ExtendedSupportEnabled.HasValue)
                {
                    var executingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    isApiV7ExtendedSupportEnabled = File.Exists(Path.Combine(executingAssemblyPath, "enable-api-v7-extended-support.pls"));
                }

                return isApiV7ExtendedSupportEnabled.Value;
            }

            return supportedApiVersions.Contains(apiVersion);
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        internal static IEnumerable<string> GetSupportedApiVersions(bool includePrerelease)
        {
            foreach (var version in supportedApiVersions)
            {
                // Example: with the set {No, V8, V10} and includePrerelease false, only V8 is
                // yielded; with true, V8 and V10, in the set's own order.
                switch (version)
                {
                    case No:
                    case VCurrent when !includePrerelease:
                        continue;
                    default:
                        yield return version;
                        break;
                }
            }
        }
    }
}
