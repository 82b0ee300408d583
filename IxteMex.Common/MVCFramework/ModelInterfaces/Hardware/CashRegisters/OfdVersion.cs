/*
 * Each supported OFD protocol version is a single shared instance that pairs a protocol string
 * with a localized caption. Fixed lists group these instances into ranges. The constructor is
 * private, so the six static instances are the only ones, and because equality is not overridden,
 * each version is identified by its reference.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
    public sealed class OfdVersion
    {
        public static readonly OfdVersion OfdVersionInfoNone       = new OfdVersion("", HardwareSetupLocalResources.OfdVersionNone);
        public static readonly OfdVersion OfdVersionInfo100        = new OfdVersion("1.0", HardwareSetupLocalResources.OfdVersion_1_0);
        public static readonly OfdVersion OfdVersionInfo105        = new OfdVersion("1.05", HardwareSetupLocalResources.OfdVersion_1_05);
        public static readonly OfdVersion OfdVersionInfo110        = new OfdVersion("1.1", HardwareSetupLocalResources.OfdVersion_1_1);
        public static readonly OfdVersion OfdVersionInfo120        = new OfdVersion("1.2", HardwareSetupLocalResources.OfdVersion_1_2);
        public static readonly OfdVersion OfdVersionInfoWebkassa   = new OfdVersion("webkassa.kz", HardwareSetupLocalResources.OfdVersion_Webkassa);


        /// <summary>
        /// Version100 and the lists whose names end in Ofd leave out the None entry.
        /// Version105OrLess, Version120OrLess and AllRuAndKzVersions include it, and only
        /// AllRuAndKzVersions holds the Webkassa entry.
        /// </summary>
        public static readonly IReadOnlyList<OfdVersion> Version105OrLess   = new[] { OfdVersionInfoNone, OfdVersionInfo100, OfdVersionInfo105 };
        public static readonly IReadOnlyList<OfdVersion> Version100 = new[] { OfdVersionInfo100 };
        public static readonly IReadOnlyList<OfdVersion> Version105OrLessOfd = new[] { OfdVersionInfo100, OfdVersionInfo105 };
        public static readonly IReadOnlyList<OfdVersion> Version110OrLessOfd = new[] { OfdVersionInfo100, OfdVersionInfo105, OfdVersionInfo110 };
        public static readonly IReadOnlyList<OfdVersion> Version120OrLessOfd = new[] { OfdVersionInfo100, OfdVersionInfo105, OfdVersionInfo110, OfdVersionInfo120 };
        public static readonly IReadOnlyList<OfdVersion> Version120OrLess   = new[] { OfdVersionInfoNone, OfdVersionInfo100, OfdVersionInfo105, OfdVersionInfo110, OfdVersionInfo120 };
        public static readonly IReadOnlyList<OfdVersion> AllRuAndKzVersions = new[] { OfdVersionInfoNone, OfdVersionInfo100, OfdVersionInfo105, OfdVersionInfo110, OfdVersionInfo120, OfdVersionInfoWebkassa };

        public string OfdProtocolVersion { get; }
        public string Caption { get; }

        private OfdVersion(string ofdProtocolVersion, string caption)
        {
            OfdProtocolVersion = ofdProtocolVersion;
            Caption = caption;
        }

        /// <summary>
        /// ToString returns the localized caption, so any code that displays an instance through
        /// ToString shows that text.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }
    }

    public static class OfdVersionDataSourceItemExtensions
    {
        public static OfdVersion GetOrDefault(this IEnumerable<OfdVersion> versions, string s, OfdVersion defaultValue)
        {
            // Returns the first entry whose protocol string is equal to s, using ordinal,
            // case-sensitive comparison. For example, "1.1" against Version105OrLess returns
            // defaultValue because that list has no 1.1 entry. A null s also returns defaultValue,
            // since no protocol string is null.
            return versions.FirstOrDefault(pair => pair.OfdProtocolVersion == s) ?? defaultValue;
        }
    }
}
