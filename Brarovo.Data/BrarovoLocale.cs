/*
 * Defines a fixed set of locale constants. Each one pairs a serialized identifier with a culture
 * tag, language and country codes, a display name in the locale's own language, a second display
 * name written in Russian, and three enable flags. The constructor is private, so the static
 * fields are the only instances and reference comparison identifies a locale. Parse turns a
 * serialized identifier back into its field, VALUES lists all 31 in declaration order, and
 * NameResId derives a resource key from the identifier.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// The DataClass argument comes from nameof, so renaming the class also changes the string the
	/// attribute receives.
	/// </summary>
	[DataClass(nameof(BrarovoLocale))]
	[EnumClass]
	public class BrarovoLocale : LocalizableName<BrarovoLocale>
	{
		/// <summary>RU Russian</summary>
		public static readonly BrarovoLocale RU_RU = new BrarovoLocale("RU_RU", "ru-RU", "ru", "RU", "Русский", "Русский", true, true, true);
		/// <summary>EN English</summary>
		public static readonly BrarovoLocale EN_US = new BrarovoLocale("EN_US", "en-US", "en", "US", "English (US)", "Английский", true, true, true);
		/// <summary>EN English</summary>
		public static readonly BrarovoLocale EN_GB = new BrarovoLocale("EN_GB", "en-GB", "en", "GB", "English (UK)", "Английский", true, true, true);
		/// <summary>DE Deutsch</summary>
		public static readonly BrarovoLocale DE_DE = new BrarovoLocale("DE_DE", "de-DE", "de", "DE", "Deutsch", "Немецкий", true, true, true);
		/// <summary>UK Ukrainian</summary>
		public static readonly BrarovoLocale UK_UA = new BrarovoLocale("UK_UA", "uk-UA", "uk", "UA", "Українська", "Украинский", true, true, true);
		/// <summary>Vietnamese</summary>
		public static readonly BrarovoLocale VI_VN = new BrarovoLocale("VI_VN", "vi-VN", "vi", "VN", "Tiếng Việt", "Вьетнамский", true, true, true);
		/// <summary>CS Czech</summary>
		public static readonly BrarovoLocale CS_CZ = new BrarovoLocale("CS_CZ", "cs-CZ", "cs", "CZ", "Čestina", "Чешский", true, true, true);
		/// <summary>PL Polish</summary>
		public static readonly BrarovoLocale PL_PL = new BrarovoLocale("PL_PL", "pl-PL", "pl", "PL", "Polski", "Польский", true, true, true);
		/// <summary>FR French</summary>
		public static readonly BrarovoLocale FR_FR = new BrarovoLocale("FR_FR", "fr-FR", "fr", "FR", "Français", "Французский", true, true, true);
		/// <summary>HY Armenian</summary>
		public static readonly BrarovoLocale HY_AM = new BrarovoLocale("HY_AM", "hy-AM", "hy", "AM", "Հայերեն", "Армянский", true, true, true);
		/// <summary>KA Georgian</summary>
		public static readonly BrarovoLocale KA_GE = new BrarovoLocale("KA_GE", "ka-GE", "ka", "GE", "ქართული", "Грузинский", true, true, true);
		/// <summary>RO Romanian</summary>
		public static readonly BrarovoLocale RO_RO = new BrarovoLocale("RO_RO", "ro-RO", "ro", "RO", "Română", "Румынский", true, true, true);
		/// <summary>LV Latvian</summary>
		public static readonly BrarovoLocale LV_LV = new BrarovoLocale("LV_LV", "lv-LV", "lv", "LV", "Latviešu", "Латышский", true, true, true);
		/// <summary>LT Lithuanian</summary>
		public static readonly BrarovoLocale LT_LT = new BrarovoLocale("LT_LT", "lt-LT", "lt", "LT", "Lietuvių", "Литовский", true, true, true);
		/// <summary>KK Kazakh</summary>
		public static readonly BrarovoLocale KK_KZ = new BrarovoLocale("KK_KZ", "kk-KZ", "kk", "KZ", "Қазақ", "Казахский", true, true, true);
		/// <summary>AZ Azeri</summary>
		public static readonly BrarovoLocale AZ_LATN_AZ = new BrarovoLocale("AZ_LATN_AZ", "az-Latn-AZ", "az", "AZ", "Azərbaycan dili", "Азербайджанский", true, true, true);
		/// <summary>BG Bulgarian</summary>
		public static readonly BrarovoLocale BG_BG = new BrarovoLocale("BG_BG", "bg-BG", "bg", "BG", "Български", "Болгарский", true, true, true);
		/// <summary>ID Indonesian</summary>
		public static readonly BrarovoLocale ID_ID = new BrarovoLocale("ID_ID", "id-ID", "id", "ID", "Bahasa Indonesia", "Индонезийский", true, true, true);
		/// <summary>AR Arabian</summary>
		public static readonly BrarovoLocale AR_AE = new BrarovoLocale("AR_AE", "ar-AE", "ar", "AE", "العربية", "Арабский", true, true, true);      
		/// <summary>ZH Chinese</summary>
		public static readonly BrarovoLocale ZH_CN = new BrarovoLocale("ZH_CN", "zh-CN", "zh", "CN", "中文", "Китайский", true, true, true);      
		/// <summary>MN Mongol</summary>
		public static readonly BrarovoLocale MN_MN = new BrarovoLocale("MN_MN", "mn-MN", "mn", "MN", "Монгол", "Монгольский", true, true, true);      
		/// <summary>IT Italian</summary>
		public static readonly BrarovoLocale IT_IT = new BrarovoLocale("IT_IT", "it-IT", "it", "IT", "Italiano", "Итальянский", true, true, true);      
		/// <summary>NL Dutch</summary>
		public static readonly BrarovoLocale NL_NL = new BrarovoLocale("NL_NL", "nl-NL", "nl", "NL", "Dutch", "Голландский", true, true, true);      
		/// <summary>TR Turkish</summary>
		public static readonly BrarovoLocale TR_TR = new BrarovoLocale("TR_TR", "tr-TR", "tr", "TR", "Türkçe", "Турецкий", true, true, true);      
		/// <summary>ES Spanish</summary>
		public static readonly BrarovoLocale ES_ES = new BrarovoLocale("ES_ES", "es-ES", "es", "ES", "Espanol (Espana)", "Испанский", true, true, true);      
		/// <summary>PT Portuguese</summary>
		public static readonly BrarovoLocale PT_PT = new BrarovoLocale("PT_PT", "pt-PT", "pt", "PT", "Português", "Португальский", true, true, true);      
		/// <summary>TH Thai</summary>
		public static readonly BrarovoLocale TH_TH = new BrarovoLocale("TH_TH", "th-TH", "th", "TH", "แบบไทย", "Тайский", true, true, true);      
		/// <summary>SK Slovak</summary>
		public static readonly BrarovoLocale SK_SK = new BrarovoLocale("SK_SK", "sk-SK", "sk", "SK", "Slovák", "Словацкий", true, true, true);      
		/// <summary>ET Estonian</summary>
		public static readonly BrarovoLocale ET_EE = new BrarovoLocale("ET_EE", "et-EE", "et", "EE", "Eesti", "Эстонский", true, true, true);      
		/// <summary>HR Croatian</summary>
		public static readonly BrarovoLocale HR_HR = new BrarovoLocale("HR_HR", "hr-HR", "hr", "HR", "Hrvatski", "Хорватский", true, true, true);      
		/// <summary>SR Serbian</summary>
		public static readonly BrarovoLocale SR_LATN_RS = new BrarovoLocale("SR_LATN_RS", "sr-Latn-RS", "sr", "RS", "Srpski", "Сербский", true, true, true);

		/// <summary>
		/// Matches only the exact, case-sensitive serialized identifier, not CultureName or Name.
		/// "EN_US" returns EN_US, while "en-US" or "English (US)" fall to the default branch and
		/// throw ArgumentException, as does null. A new constant has to be added here and to VALUES
		/// as well as declared as a field.
		/// </summary>
		public static BrarovoLocale Parse(string value) {
			switch (value) {
				case "RU_RU": return RU_RU;
				case "EN_US": return EN_US;
				case "EN_GB": return EN_GB;
				case "DE_DE": return DE_DE;
				case "UK_UA": return UK_UA;
				case "VI_VN": return VI_VN;
				case "CS_CZ": return CS_CZ;
				case "PL_PL": return PL_PL;
				case "FR_FR": return FR_FR;
				case "HY_AM": return HY_AM;
				case "KA_GE": return KA_GE;
				case "RO_RO": return RO_RO;
				case "LV_LV": return LV_LV;
				case "LT_LT": return LT_LT;
				case "KK_KZ": return KK_KZ;
				case "AZ_LATN_AZ": return AZ_LATN_AZ;
				case "BG_BG": return BG_BG;
				case "ID_ID": return ID_ID;
				case "AR_AE": return AR_AE;
				case "ZH_CN": return ZH_CN;
				case "MN_MN": return MN_MN;
				case "IT_IT": return IT_IT;
				case "NL_NL": return NL_NL;
				case "TR_TR": return TR_TR;
				case "ES_ES": return ES_ES;
				case "PT_PT": return PT_PT;
				case "TH_TH": return TH_TH;
				case "SK_SK": return SK_SK;
				case "ET_EE": return ET_EE;
				case "HR_HR": return HR_HR;
				case "SR_LATN_RS": return SR_LATN_RS;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Read-only property used for serialization.
		/// {Accessors.Exclude}
		/// Use Name property instead.
		/// </summary>
		public string _Value
		{
			get { return __value; }
		}

		/// <summary>
		/// Returns the key fixed in the constructor, for example "RESTOLOCALE_NAME_EN_US" for
		/// EN_US.
		/// </summary>
		public override String NameResId
		{
			get { return __nameResId; }
		}

		/// <summary>
		/// Builds a fresh array on every read, so a caller may sort or overwrite it without
		/// affecting others, at the cost of one allocation per call. The order follows the field
		/// declarations, with RU_RU first and SR_LATN_RS last.
		/// </summary>
		public static BrarovoLocale[] VALUES
        {
			get
			{
				return new BrarovoLocale[]
				{
					RU_RU, EN_US, EN_GB, DE_DE, UK_UA, VI_VN, CS_CZ, PL_PL, FR_FR, HY_AM,
					KA_GE, RO_RO, LV_LV, LT_LT, KK_KZ, AZ_LATN_AZ, BG_BG, ID_ID, AR_AE, ZH_CN,
					MN_MN, IT_IT, NL_NL, TR_TR, ES_ES, PT_PT, TH_TH, SK_SK, ET_EE, HR_HR, SR_LATN_RS
				};
			}
		}

		/// <summary>
		/// Full culture tag and the only field that keeps a script subtag: AZ_LATN_AZ stores
		/// "az-Latn-AZ", while language and country store just "az" and "AZ".
		/// </summary>
		private readonly string cultureName;
		/// <summary>
		/// Two-letter language code, which several locales share. For example, EN_US and EN_GB both
		/// hold "en", so this value cannot pick out a single constant.
		/// </summary>
		private readonly string language;
		private readonly string country;
		/// <summary>
		/// Display name in the locale's own language, which differs from the serialized identifier:
		/// EN_US has Name "English (US)" and identifier "EN_US", and only the identifier is
		/// accepted by Parse.
		/// </summary>
		private readonly string name;
		/// <summary>
		/// Second display name, holding the language name written in Russian for each constant
		/// here; EN_US and EN_GB share the same one.
		/// </summary>
		private readonly string comment;
		/// <summary>
		/// Three availability flags, one per property below; each constant declared here passes
		/// true for all three.
		/// </summary>
		private readonly bool enabledInFront;
		private readonly bool enabledInOffice;
		private readonly bool enabledInServer;
		/// <summary>
		/// Serialized identifier, equal to the field name for each constant; Parse's case labels
		/// and the resource key both depend on it.
		/// </summary>
		private readonly string __value;
		private readonly string __nameResId;
		/// <summary>
		/// Arguments are stored by position, so the argument order in each field initializer must
		/// follow this parameter list; swapping name and comment, for instance, would compile
		/// silently.
		/// </summary>
		private BrarovoLocale(
			string __value, 
			string cultureName, 
			string language, 
			string country, 
			string name, 
			string comment, 
			bool enabledInFront, 
			bool enabledInOffice,
			bool enabledInServer)
		{
		    this.__value = __value;
		    // Computed once per instance by prefixing the identifier, for example
		    // "RESTOLOCALE_NAME_DE_DE".
		    this.__nameResId = "RESTOLOCALE_NAME_" + __value;
			this.cultureName = cultureName;
			this.language = language;
			this.country = country;
			this.name = name;
			this.comment = comment;
			this.enabledInFront = enabledInFront;
			this.enabledInOffice = enabledInOffice;
			this.enabledInServer = enabledInServer;
		}

		/// <summary>
		/// Use this rather than joining Language and Country with a hyphen, which would drop the
		/// Latn script for AZ_LATN_AZ and SR_LATN_RS.
		/// </summary>
		public string CultureName
		{
			get { return cultureName; }
		}

		public string Language
		{
			get { return language; }
		}

		public string Country
		{
			get { return country; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Comment
		{
			get { return comment; }
		}

		public bool EnabledInFront
		{
			get { return enabledInFront; }
		}

		public bool EnabledInOffice
		{
			get { return enabledInOffice; }
		}

		public bool EnabledInServer
		{
			get { return enabledInServer; }
		}
	}
}
