/*
 * Build and protocol identifiers for this client: numeric major, minor, build and revision parts,
 * preformatted version strings, and a list of named protocol changes. The fields are static
 * readonly rather than const, so other assemblies read these values at run time instead of
 * embedding copies of them.
 */
namespace Brarovo.Data
{
using System.Xml.Schema;
using Brarovo.Framework.Common;

	public class VersionInfo
	{
		public static readonly long MAJOR = 9;
		public static readonly long MINOR = 7;
		public static readonly long BUILD = 6127;
		public static readonly long REVISION = 0;
		public static readonly long BUILD_DATE_MILLIS = 1792501693696;
		public static readonly string OFFICIAL_VERSION = "2026";
		public static readonly string FULL_VERSION = "2026 (9.7.6127.0 built on 20 Oct 2026)";
		public static readonly string INTERNAL_VERSION = "9.7.6127.0 built on 20 Oct 2026";
		/// <summary>
		/// Keeps the major and minor parts, 9 and 7, but shows zero for build and revision, unlike
		/// INTERNAL_VERSION.
		/// </summary>
		public static readonly string PROTOCOL_VERSION = "9.7.0000.0";
		public static readonly string[] PROTOCOL_CHANGES =
		{
			"AddPrinterBufferSettingsAdapter",
			"ComboNewClassesAdapter",
			"FilterComboPriceListItemAdapter",
			"MoveBusinessDateSettingsFromCafeSetupToCorporationAdapter",
			"PermissionDtoAdapter",
			"PluginValidationPublicKeyAdapter",
			"Remove permission CAN_VIEW_LIVE_VIDEO",
			"SendPluItemNutritionValueFieldAdapter",
			"StoreLevelValueAssignedCompatibilityAdapter",
			"SupportUserAdapter",
			"UserRestorePasswordHashPrefixAdapter",
		};
	}
}
