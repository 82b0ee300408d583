/*
 * Defines a closed set of OFD protocol versions, each pairing a protocol version string with a
 * localized caption, plus fixed lists that group them. The constructor is private, so the static
 * instances are the only ones that exist, and a version can be compared by reference. ToString
 * returns the caption, so a version displays as its caption wherever its string form is used.
 */
using System.Collections.Generic;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public sealed class OfdVersion
    {
        public static readonly OfdVersion OfdVersionInfoNone = new OfdVersion(string.Empty, HardwareSetupLocalResources.OfdVersionNone);
        public static readonly OfdVersion OfdVersionInfo100 = new OfdVersion("1.0", HardwareSetupLocalResources.OfdVersion_1_0);
        public static readonly OfdVersion OfdVersionInfo105 = new OfdVersion("1.05", HardwareSetupLocalResources.OfdVersion_1_05);
        public static readonly OfdVersion OfdVersionInfo110 = new OfdVersion("1.1", HardwareSetupLocalResources.OfdVersion_1_1);
        public static readonly OfdVersion OfdVersionInfo120 = new OfdVersion("1.2", HardwareSetupLocalResources.OfdVersion_1_2);
        public static readonly OfdVersion OfdVersionInfoWebkassa = new OfdVersion("webkassa.kz", HardwareSetupLocalResources.OfdVersion_Webkassa);

        /// <summary>
        /// Version105OrLess, Version120OrLess and AllRuAndKzVersions start with the None entry,
        /// while Version100 and the lists ending in Ofd leave it out. Every list runs from the
        /// oldest version upward.
        /// </summary>
        public static readonly IReadOnlyList<OfdVersion> Version105OrLess = new OfdVersion[]
        {
            OfdVersionInfoNone,
            OfdVersionInfo100,
            OfdVersionInfo105
        };

        public static readonly IReadOnlyList<OfdVersion> Version100 = new OfdVersion[]
        {
            OfdVersionInfo100
        };

        public static readonly IReadOnlyList<OfdVersion> Version105OrLessOfd = new OfdVersion[]
        {
            OfdVersionInfo100,
            OfdVersionInfo105
        };

        public static readonly IReadOnlyList<OfdVersion> Version110OrLessOfd = new OfdVersion[]
        {
            OfdVersionInfo100,
            OfdVersionInfo105,
            OfdVersionInfo110
        };

        public static readonly IReadOnlyList<OfdVersion> Version120OrLessOfd = new OfdVersion[]
        {
            OfdVersionInfo100,
            OfdVersionInfo105,
            OfdVersionInfo110,
            OfdVersionInfo120
        };

        public static readonly IReadOnlyList<OfdVersion> Version120OrLess = new OfdVersion[]
        {
            OfdVersionInfoNone,
            OfdVersionInfo100,
            OfdVersionInfo105,
            OfdVersionInfo110,
            OfdVersionInfo120
        };

        /// <summary>
        /// The only list that also holds the last, non-numeric entry.
        /// </summary>
        public static readonly IReadOnlyList<OfdVersion> AllRuAndKzVersions = new OfdVersion[]
        {
            OfdVersionInfoNone,
            OfdVersionInfo100,
            OfdVersionInfo105,
            OfdVersionInfo110,
            OfdVersionInfo120,
            OfdVersionInfoWebkassa
        };

        /// <summary>
        /// GetOrDefault matches this value with exact, ordinal string equality.
        /// </summary>
        public string OfdProtocolVersion { get; }
        public string Caption { get; }

        private OfdVersion(string ofdProtocolVersion, string caption)
        {
            OfdProtocolVersion = ofdProtocolVersion;
            Caption = caption;
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
