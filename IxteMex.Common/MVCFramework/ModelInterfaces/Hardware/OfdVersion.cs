/*
 * Defines a closed set of OFD protocol versions, each pairing a protocol string with a localized
 * caption, plus fixed lists of them for pick lists. The constructor is private, so the five static
 * instances are the only OfdVersion objects. Equals is not overridden, so reference comparison
 * between them is exact. GetOrDefault turns a stored protocol string back into one of these
 * instances, falling back to a caller-given value.
 */
using System.Collections.Generic;
using System.Linq;
using Loc = IxteMex.Localization.Resources.HardwareSetupLocalResources;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
    public class OfdVersion
    {
        public const string OfdVersionNone = "";
        public const string OfdVersion100 = "1.0";
        public const string OfdVersion105 = "1.05";
        public const string OfdVersion110 = "1.1";
        public const string OfdVersion120 = "1.2";

        public static readonly OfdVersion OfdVersionInfoNone = new OfdVersion(OfdVersionNone, Loc.OfdVersionNone);
        public static readonly OfdVersion OfdVersionInfo100 = new OfdVersion(OfdVersion100, Loc.OfdVersion_1_0);
        public static readonly OfdVersion OfdVersionInfo105 = new OfdVersion(OfdVersion105, Loc.OfdVersion_1_05);
        public static readonly OfdVersion OfdVersionInfo110 = new OfdVersion(OfdVersion110, Loc.OfdVersion_1_1);
        public static readonly OfdVersion OfdVersionInfo120 = new OfdVersion(OfdVersion120, Loc.OfdVersion_1_2);

        /// <summary>
        /// Lists named OrLess start with the None entry, while those named OrLessOfd omit it, so a
        /// picker bound to an Ofd list cannot choose no version.
        /// </summary>
        public static readonly IReadOnlyList<OfdVersion> Version105OrLess = new[]
            {
                OfdVersionInfoNone,
                OfdVersionInfo100,
                OfdVersionInfo105
            };

        public static readonly IReadOnlyList<OfdVersion> Version100 = new[]
            {
                OfdVersionInfo100
            };

        public static readonly IReadOnlyList<OfdVersion> Version105OrLessOfd = new[]
            {
                OfdVersionInfo100,
                OfdVersionInfo105
            };

        public static readonly IReadOnlyList<OfdVersion> Version110OrLessOfd = new[]
            {
                OfdVersionInfo100,
                OfdVersionInfo105,
                OfdVersionInfo110
            };

        public static readonly IReadOnlyList<OfdVersion> Version120OrLessOfd = new[]
            {
                OfdVersionInfo100,
                OfdVersionInfo105,
                OfdVersionInfo110,
                OfdVersionInfo120
            };

        public static readonly IReadOnlyList<OfdVersion> Version120OrLess = new[]
            {
                OfdVersionInfoNone,
                OfdVersionInfo100,
                OfdVersionInfo105,
                OfdVersionInfo110,
                OfdVersionInfo120
            };

        /// <summary>
        /// Same five entries in the same order as Version120OrLess, but held in a separate array
        /// instance.
        /// </summary>
        public static readonly IReadOnlyList<OfdVersion> AllVersions = new[]
            {
                OfdVersionInfoNone,
                OfdVersionInfo100,
                OfdVersionInfo105,
                OfdVersionInfo110,
                OfdVersionInfo120
            };

        public string OfdProtocolVersion { get; }
        public string Caption { get; }

        private OfdVersion(string ofdProtocolVersion, string caption)
        {
            OfdProtocolVersion = ofdProtocolVersion;
            Caption = caption;
        }

        /// <summary>
        /// Returns Caption, so controls that display items through ToString show the localized text
        /// rather than the protocol string.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }
    }

    public static class OfdVersionDataSourceItemExtensions
    {
        /// <summary>
        /// Returns the first version whose OfdProtocolVersion equals s by ordinal comparison. For
        /// example, "1.1" yields OfdVersionInfo110, while "1.10" matches nothing and returns
        /// defaultValue, which may itself be null.
        /// </summary>
        public static OfdVersion GetOrDefault(this IEnumerable<OfdVersion> versions, string s, OfdVersion defaultValue)
        {
            return versions.FirstOrDefault(pair => pair.OfdProtocolVersion == s) ?? defaultValue;
        }
    }
}
