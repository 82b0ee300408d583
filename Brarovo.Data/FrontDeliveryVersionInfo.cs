/*
 * Holds this build's version numbers and version strings as static read-only fields;
 * CurrentVersion joins the four numeric parts into one dotted string.
 */
namespace Brarovo.Data
{
	public class FrontDeliveryVersionInfo
    {
        /// <summary>
        /// CurrentVersion reads only MAJOR, MINOR, BUILD and REVISION. The text fields below are
        /// fixed literals that are not derived from these numbers, so a change to one set leaves
        /// the other unchanged.
        /// </summary>
        public static readonly long MAJOR = 9L;
        public static readonly long MINOR = 7L;
        public static readonly long BUILD = 6127L;
        public static readonly long REVISION = 0L;
        public static readonly long BUILD_DATE_MILLIS = 1792501693696L;
        public static readonly string OFFICIAL_VERSION = @"2026";
        public static readonly string FULL_VERSION = @"2026 (9.7.6127.0 built on 20 Oct 2026)";
        public static readonly string INTERNAL_VERSION = @"9.7.6127.0 built on 20 Oct 2026";
        public static readonly string PROTOCOL_VERSION = @"9.7.0000.0";
        public static readonly string[] PROTOCOL_CHANGES = new [] { @"AddPrinterBufferSettingsAdapter" , @"ComboNewClassesAdapter" , @"FilterComboPriceListItemAdapter" , @"MoveBusinessDateSettingsFromCafeSetupToCorporationAdapter" , @"PermissionDtoAdapter" , @"PluginValidationPublicKeyAdapter" , @"Remove permission CAN_VIEW_LIVE_VIDEO" , @"SendPluItemNutritionValueFieldAdapter" , @"StoreLevelValueAssignedCompatibilityAdapter" , @"SupportUserAdapter" , @"UserRestorePasswordHashPrefixAdapter" };

        /// <summary>
        /// Gets the formatted version of the currently used FrontDelivery assembly in the "major.minor.build.revision"
        /// format.
        /// </summary>
        /// <value>The currently used FrontDelivery's version in a special invariant format.</value>
        public static string CurrentVersion {
            // With the values above this gives "9.7.6127.0". Each long is written with no group
            // separators, so "6127" never becomes "6,127".
            get { return string.Format( "{0}.{1}.{2}.{3}", MAJOR, MINOR, BUILD, REVISION ); }
        }
	}
}
