/*
 * Models permissions as a fixed set of 316 shared Permission objects. Each one is built once by
 * the private constructor from a string key, a short code, a responsible flag and an optional
 * RegionalFeatureId. The constructor also derives a localization resource key from the string key,
 * which the NameResId override exposes to the LocalizableName base. Parse maps a key back to its
 * shared instance with a case-sensitive switch and throws ArgumentException for anything else.
 * VALUES builds a fresh array of every instance in declaration order. A new permission needs three
 * matching edits, a field, a Parse case and a VALUES entry, or parsing and enumeration fall out of
 * step.
 */
using System;
using System.Linq;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    /// <summary>
    /// Enum of all permissions of system that up to this time are being converted to permissions
    /// </summary>
    [Brarovo.Framework.Data.DataClass("Permission")]
    [Brarovo.Framework.Data.EnumClass]
    public class Permission : LocalizableName<Permission> {
        /// <summary>
        /// Short identifier from the constructor's second argument. It is a different string from
        /// __value; for example CAN_SUBSTITUTE_CARD has the code F_SC. Parse never consults it, so
        /// passing a code such as F_SC to Parse ends in ArgumentException rather than a match.
        /// </summary>
        private readonly string code;
        /// <summary>
        /// Set from the third constructor argument and returned unchanged by ResponsiblePermission.
        /// Among the declared constants it is true only for some whose code starts with B_. It is
        /// false for every constant whose code starts with F_, D_, S_ or PS_.
        /// </summary>
        private readonly bool responsiblePermission;
        /// <summary>
        /// Set from the fourth constructor argument and null for all but four constants:
        /// CAN_UNSEAL_BOTTLE, CAN_ACCESS_MERCURY, CAN_EDIT_EGAIS_DOCUMENTS and
        /// CAN_CREATE_INVOICE_FROM_EGAIS_WITHOUT_PRODUCER. Code that reads it through
        /// RegionalFeatureId must therefore expect null as the usual value.
        /// </summary>
        private readonly RegionalFeatureId regionalFeatureId;
        /// <summary>
        /// String key of the instance. Every constant passes its own field name here. The same text
        /// is the case label Parse matches and the value _Value returns, so Parse(p._Value) yields
        /// p again for each declared constant.
        /// </summary>
        private readonly string __value;
        /// <summary>
        /// Resource key built once in the constructor, so NameResId reads are plain field returns.
        /// Like the other four fields it is readonly, and no instance can change after
        /// construction.
        /// </summary>
        private readonly string __nameResId;

        /// <summary>
        /// Private, so the static field initializers below are the only callers and the set of
        /// instances stays fixed at the declared constants. No argument is checked here. Every
        /// shown caller passes string literals for the key and code, and either null or a
        /// RegionalFeatureId member for the region.
        /// </summary>
        private Permission( String __value, String code, Boolean responsiblePermission, RegionalFeatureId regionalFeatureId ) {
            // Stores the key unchanged. The next line reads the same parameter, not this field, so
            // swapping the two assignments would not change either result.
            this.__value = __value;
            // Resource key is the fixed prefix joined to the key. For example, __value
            // CAN_PRINT_BILL gives PERMISSION_NAME_CAN_PRINT_BILL. In C# a null operand
            // concatenates as empty, which would leave just PERMISSION_NAME_, but no shown caller
            // passes null.
            this.__nameResId = "PERMISSION_NAME_" + __value;
            // Stored as given, with its case and underscores, and read back only through the Code
            // property.
            this.code = code;
            // Copied without interpretation; ResponsiblePermission returns exactly this value for
            // the lifetime of the instance.
            this.responsiblePermission = responsiblePermission;
            // Stored as passed, null included. The RegionalFeatureId property returns this
            // reference with no fallback value.
            this.regionalFeatureId = regionalFeatureId;
        }

#pragma warning disable 1591
		/// <summary>
		/// First of the shared instances, all built in textual order when the type is initialized.
		/// Warning 1591 for missing XML comments is switched off around this block. The arguments
		/// are key, code, responsible flag and region, here CAN_SUBSTITUTE_CARD, F_SC, false and
		/// null, so NameResId becomes PERMISSION_NAME_CAN_SUBSTITUTE_CARD.
		/// </summary>
		public static readonly Permission CAN_SUBSTITUTE_CARD = new Permission("CAN_SUBSTITUTE_CARD", "F_SC", false, null);

		/// <summary>
		/// The string literal, not the field identifier, is what _Value returns and what Parse
		/// matches. Renaming a field therefore leaves stored keys working only while the literal
		/// and the Parse label stay as they are.
		/// </summary>
		public static readonly Permission CAN_VIEW_FRONT_REPORTS = new Permission("CAN_VIEW_FRONT_REPORTS", "F_VRPT", false, null);

		/// <summary>
		/// The constructor derives the resource key PERMISSION_NAME_CAN_HAVE_ORDERS. Parse returns
		/// this object for the exact text CAN_HAVE_ORDERS and throws for can_have_orders or for the
		/// text with surrounding spaces.
		/// </summary>
		public static readonly Permission CAN_HAVE_ORDERS = new Permission("CAN_HAVE_ORDERS", "F_CHO", false, null);

		/// <summary>
		/// With false and null, ResponsiblePermission reports false and RegionalFeatureId reports
		/// null for this instance. The same holds for every constant in the run of F_ codes that
		/// follows, except CAN_UNSEAL_BOTTLE.
		/// </summary>
		public static readonly Permission CAN_CHANGE_GUEST_COUNT = new Permission("CAN_CHANGE_GUEST_COUNT", "F_CGC", false, null);

		/// <summary>
		/// A separate instance from CAN_PRINT_AGAIN below. No field of a Permission refers to
		/// another Permission, so this class encodes no implication between the two.
		/// </summary>
		public static readonly Permission CAN_DELETE_PRINTED = new Permission("CAN_DELETE_PRINTED", "F_DP", false, null);

		public static readonly Permission CAN_PRINT_AGAIN = new Permission("CAN_PRINT_AGAIN", "F_PA", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_EDIT_TERMINAL_SETTINGS. The much shorter F_SET reaches
		/// callers only through the Code property.
		/// </summary>
		public static readonly Permission CAN_EDIT_TERMINAL_SETTINGS = new Permission("CAN_EDIT_TERMINAL_SETTINGS", "F_SET", false, null);

		public static readonly Permission CAN_CLOSE_SESSION = new Permission("CAN_CLOSE_SESSION", "F_CS", false, null);

		/// <summary>
		/// Reference equality is meaningful here because the private constructor allows no other
		/// instances. CAN_ACCESS_OTHERS_TABLES is the single object that carries this key.
		/// </summary>
		public static readonly Permission CAN_ACCESS_OTHERS_TABLES = new Permission("CAN_ACCESS_OTHERS_TABLES", "F_AOT", false, null);

		public static readonly Permission CAN_CHANGE_ORDER_WAITER = new Permission("CAN_CHANGE_ORDER_WAITER", "F_COW", false, null);

		/// <summary>
		/// Starts three constants whose codes are F_AEC, F_OSE and F_CSE. All three pass false and
		/// null, so their responsible flag and region read the same as most front-side entries.
		/// </summary>
		public static readonly Permission CAN_AUTHORIZE_EMERGENCY_CANCEL = new Permission("CAN_AUTHORIZE_EMERGENCY_CANCEL", "F_AEC", false, null);

		public static readonly Permission CAN_OPEN_SESSION_IN_EMERGENCY = new Permission("CAN_OPEN_SESSION_IN_EMERGENCY", "F_OSE", false, null);

		public static readonly Permission CAN_CLOSE_SESSION_IN_EMERGENCY = new Permission("CAN_CLOSE_SESSION_IN_EMERGENCY", "F_CSE", false, null);

		/// <summary>
		/// Key CAN_AUTH_PAYMENT with code F_CASH shows that Code is not derived from the key. Key
		/// and code are independent literals and must be edited separately.
		/// </summary>
		public static readonly Permission CAN_AUTH_PAYMENT = new Permission("CAN_AUTH_PAYMENT", "F_CASH", false, null);

		/// <summary>
		/// The code F_FISC_BP contains an inner underscore, so codes are not always a prefix plus
		/// one letter group. The resource key is
		/// PERMISSION_NAME_CAN_FISCALIZE_ORDER_BEFORE_PAYMENT.
		/// </summary>
		public static readonly Permission CAN_FISCALIZE_ORDER_BEFORE_PAYMENT = new Permission("CAN_FISCALIZE_ORDER_BEFORE_PAYMENT", "F_FISC_BP", false, null);

		/// <summary>
		/// CAN_PRINT_BILL and the two bill constants after it are three distinct objects with codes
		/// F_CPB, F_CPBA and F_CPOTB.
		/// </summary>
		public static readonly Permission CAN_PRINT_BILL = new Permission("CAN_PRINT_BILL", "F_CPB", false, null);

		public static readonly Permission CAN_PRINT_BILL_AGAIN = new Permission("CAN_PRINT_BILL_AGAIN", "F_CPBA", false, null);

		public static readonly Permission CAN_PRINT_OTHERS_TABLES_BILL = new Permission("CAN_PRINT_OTHERS_TABLES_BILL", "F_CPOTB", false, null);

		/// <summary>
		/// First of four keys that begin with CAN_INCREASE_AND_DISCOUNT. Parse compares whole
		/// strings, so this key never matches the three longer ones, and each resolves to its own
		/// instance.
		/// </summary>
		public static readonly Permission CAN_INCREASE_AND_DISCOUNT = new Permission("CAN_INCREASE_AND_DISCOUNT", "F_ID", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL. It shares its
		/// leading text with the constant above but nothing else.
		/// </summary>
		public static readonly Permission CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL = new Permission("CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL", "F_IDNC", false, null);

		public static readonly Permission CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD = new Permission("CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD", "F_IDGC", false, null);

		/// <summary>
		/// CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER and CAN_BIND_GUEST_BY_CARD_NUMBER below both
		/// end in BY_CARD_NUMBER yet have unrelated codes, F_IDCN and F_BGCN.
		/// </summary>
		public static readonly Permission CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER = new Permission("CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER", "F_IDCN", false, null);

		public static readonly Permission CAN_BIND_GUEST_BY_CARD_NUMBER = new Permission("CAN_BIND_GUEST_BY_CARD_NUMBER", "F_BGCN", false, null);

		public static readonly Permission CAN_OPEN_CAFE_SESSION = new Permission("CAN_OPEN_CAFE_SESSION", "F_OCS", false, null);

		/// <summary>
		/// The same whole-string rule applies here. CAN_CLOSE_ON_CREDIT and
		/// CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH are distinct Parse cases, and only the
		/// shorter exact text returns this instance.
		/// </summary>
		public static readonly Permission CAN_CLOSE_ON_CREDIT = new Permission("CAN_CLOSE_ON_CREDIT", "F_COC", false, null);

		public static readonly Permission CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH = new Permission("CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH", "F_CWC", false, null);

		public static readonly Permission CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD = new Permission("CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD", "F_EOWCC", false, null);

		public static readonly Permission CAN_CLOSE_ON_THE_HOUSE = new Permission("CAN_CLOSE_ON_THE_HOUSE", "F_COTH", false, null);

		public static readonly Permission CAN_CREATE_KITCHEN_ORDERS = new Permission("CAN_CREATE_KITCHEN_ORDERS", "F_CCKO", false, null);

		/// <summary>
		/// Keys may contain a single letter between underscores. The resource key here is
		/// PERMISSION_NAME_CAN_VIEW_Z_REPORT, and Parse needs the Z in upper case.
		/// </summary>
		public static readonly Permission CAN_VIEW_Z_REPORT = new Permission("CAN_VIEW_Z_REPORT", "F_ZREP", false, null);

		/// <summary>
		/// CAN_VIEW_CLOSED_ORDERS and its SUMS and GUEST_INFO variants are three independent
		/// instances. Nothing in this class makes the longer ones imply the shorter.
		/// </summary>
		public static readonly Permission CAN_VIEW_CLOSED_ORDERS = new Permission("CAN_VIEW_CLOSED_ORDERS", "F_CLOR", false, null);

		public static readonly Permission CAN_VIEW_CLOSED_ORDERS_SUMS = new Permission("CAN_VIEW_CLOSED_ORDERS_SUMS", "F_CLOS", false, null);

		public static readonly Permission CAN_VIEW_CLOSED_ORDERS_GUEST_INFO = new Permission("CAN_VIEW_CLOSED_ORDERS_GUEST_INFO", "F_CLOGI", false, null);

		/// <summary>
		/// CAN_STORN_CLOSED_ORDERS and the WITH_WRITEOFF variant below form another prefix pair
		/// that Parse keeps apart by matching the complete string.
		/// </summary>
		public static readonly Permission CAN_STORN_CLOSED_ORDERS = new Permission("CAN_STORN_CLOSED_ORDERS", "F_STRN", false, null);

		public static readonly Permission CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF = new Permission("CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF", "F_SWWOFF", false, null);

		public static readonly Permission CAN_FISCALIZE_BUY_RECEIPT = new Permission("CAN_FISCALIZE_BUY_RECEIPT", "F_FISC_BR", false, null);

		public static readonly Permission CAN_DELETE_CLOSED_ORDERS = new Permission("CAN_DELETE_CLOSED_ORDERS", "F_DCO", false, null);

		/// <summary>
		/// Three prepay constants with codes F_REP, F_PRPRE and F_VP. F_REP also looks like B_REP
		/// used by CAN_READ_EMPLOYEES_PAYMENT, but the two differ in their first letter.
		/// </summary>
		public static readonly Permission CAN_REMOVE_PREPAY = new Permission("CAN_REMOVE_PREPAY", "F_REP", false, null);

		public static readonly Permission CAN_PROCESS_PREPAY = new Permission("CAN_PROCESS_PREPAY", "F_PRPRE", false, null);

		public static readonly Permission CAN_VIEW_AND_EDIT_PREPAY = new Permission("CAN_VIEW_AND_EDIT_PREPAY", "F_VP", false, null);

		public static readonly Permission CAN_PROCESS_PENALTY = new Permission("CAN_PROCESS_PENALTY", "F_POB", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_KICK_FROM_SESSION. Like every constant, its instance is
		/// created when the type initializes, not on first use of this field.
		/// </summary>
		public static readonly Permission CAN_KICK_FROM_SESSION = new Permission("CAN_KICK_FROM_SESSION", "F_KIS", false, null);

		public static readonly Permission CAN_VIEW_OPENED_SESSIONS = new Permission("CAN_VIEW_OPENED_SESSIONS", "F_VOS", false, null);

		public static readonly Permission CAN_EDIT_MENU = new Permission("CAN_EDIT_MENU", "F_EM", false, null);

		public static readonly Permission CAN_SELL_STOP_LIST = new Permission("CAN_SELL_STOP_LIST", "F_CSSL", false, null);

		public static readonly Permission CAN_DELETE_NOT_PRINTED_ITEMS = new Permission("CAN_DELETE_NOT_PRINTED_ITEMS", "F_DNPI", false, null);

		public static readonly Permission CAN_CHANGE_COMMENT_PRINTED = new Permission("CAN_CHANGE_COMMENT_PRINTED", "F_CCCP", false, null);

		/// <summary>
		/// Not every key starts with CAN_. DANGEROUS_OPS_BY_PIN and the three SHOW_ constants below
		/// go through the constructor, Parse and VALUES exactly like the rest.
		/// </summary>
		public static readonly Permission DANGEROUS_OPS_BY_PIN = new Permission("DANGEROUS_OPS_BY_PIN", "F_DOP", false, null);

		/// <summary>
		/// SHOW_ADMIN_PLUGINS, SHOW_PLUGINS_BUTTON and SHOW_USER_PLUGINS keep their own key prefix.
		/// Their resource keys therefore read PERMISSION_NAME_SHOW_ADMIN_PLUGINS and so on.
		/// </summary>
		public static readonly Permission SHOW_ADMIN_PLUGINS = new Permission("SHOW_ADMIN_PLUGINS", "F_SAP", false, null);

		public static readonly Permission SHOW_PLUGINS_BUTTON = new Permission("SHOW_PLUGINS_BUTTON", "F_SPB", false, null);

		public static readonly Permission SHOW_USER_PLUGINS = new Permission("SHOW_USER_PLUGINS", "F_SUP", false, null);

		/// <summary>
		/// CAN_AUTH_PAY_IN_OUT uses code F_APIO, while CAN_ACCESS_TO_PAY_IN_OUT further down uses
		/// B_APIO. The two codes differ only in their first letter.
		/// </summary>
		public static readonly Permission CAN_AUTH_PAY_IN_OUT = new Permission("CAN_AUTH_PAY_IN_OUT", "F_APIO", false, null);

		/// <summary>
		/// Key CAN_EDIT_TIMETABLE carries the code F_CVS. Code and key letters need not correspond.
		/// </summary>
		public static readonly Permission CAN_EDIT_TIMETABLE = new Permission("CAN_EDIT_TIMETABLE", "F_CVS", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_OPEN_PESONAL_SESSION_BY_PIN follows the key letter for
		/// letter. Parse, _Value and NameResId all use the literal exactly as written here.
		/// </summary>
		public static readonly Permission CAN_OPEN_PESONAL_SESSION_BY_PIN = new Permission("CAN_OPEN_PESONAL_SESSION_BY_PIN", "F_OPIN", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_RECALCULATE_AND_X_REPORT. Like CAN_VIEW_Z_REPORT, the
		/// key contains a single-letter segment.
		/// </summary>
		public static readonly Permission CAN_RECALCULATE_AND_X_REPORT = new Permission("CAN_RECALCULATE_AND_X_REPORT", "F_XR", false, null);

		public static readonly Permission CAN_EXECUTE_FISCAL_REGISTER_COMMANDS = new Permission("CAN_EXECUTE_FISCAL_REGISTER_COMMANDS", "F_FRC", false, null);

		public static readonly Permission CAN_VIEW_RESERVES_REPORTS = new Permission("CAN_VIEW_RESERVES_REPORTS", "F_VRRP", false, null);

		/// <summary>
		/// Code F_DR, key CAN_OPEN_DRAWER. Both are plain literals, and only the key takes part in
		/// Parse.
		/// </summary>
		public static readonly Permission CAN_OPEN_DRAWER = new Permission("CAN_OPEN_DRAWER", "F_DR", false, null);

		/// <summary>
		/// CAN_VIEW_RESERVES and CAN_EDIT_RESERVES below are a view and edit pair of separate
		/// instances. CAN_VIEW_RESERVES_REPORTS above is a third, unrelated key despite sharing the
		/// leading text.
		/// </summary>
		public static readonly Permission CAN_VIEW_RESERVES = new Permission("CAN_VIEW_RESERVES", "F_VRS", false, null);

		public static readonly Permission CAN_EDIT_RESERVES = new Permission("CAN_EDIT_RESERVES", "F_ERS", false, null);

		/// <summary>
		/// Both petrol constants pass a null region. Unlike the four constants with a
		/// RegionalFeatureId, they report no regional restriction.
		/// </summary>
		public static readonly Permission CAN_ACCEPT_PETROL = new Permission("CAN_ACCEPT_PETROL", "F_AP", false, null);

		public static readonly Permission CAN_PROCESS_MANUAL_PETROL_OPERATIONS = new Permission("CAN_PROCESS_MANUAL_PETROL_OPERATIONS", "F_PMPO", false, null);

		public static readonly Permission CAN_EDIT_BARCODES = new Permission("CAN_EDIT_BARCODES", "F_EBC", false, null);

		public static readonly Permission CAN_RUN_OFFICE = new Permission("CAN_RUN_OFFICE", "F_RUOFF", false, null);

		public static readonly Permission CAN_SEE_WAITERS_AMOUNT = new Permission("CAN_SEE_WAITERS_AMOUNT", "F_SWA", false, null);

		public static readonly Permission CAN_MOVE_PRINTED = new Permission("CAN_MOVE_PRINTED", "F_CMP", false, null);

		/// <summary>
		/// Another key without the CAN_ prefix. Its resource key is
		/// PERMISSION_NAME_OPEN_MULTIPLE_ORDERS_ON_TABLE.
		/// </summary>
		public static readonly Permission OPEN_MULTIPLE_ORDERS_ON_TABLE = new Permission("OPEN_MULTIPLE_ORDERS_ON_TABLE", "F_OMO", false, null);

		public static readonly Permission CAN_CANCEL_BILL = new Permission("CAN_CANCEL_BILL", "F_CCB", false, null);

		public static readonly Permission CAN_MERGE_PRINTED = new Permission("CAN_MERGE_PRINTED", "F_MPR", false, null);

		/// <summary>
		/// CAN_CLOSE_SESSION, this key and the UNBILLED variant below all start alike. Parse keeps
		/// all three apart because each label must match the whole input.
		/// </summary>
		public static readonly Permission CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS = new Permission("CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS", "F_CSUO", false, null);

		public static readonly Permission CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS = new Permission("CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS", "F_CSUUO", false, null);

		public static readonly Permission CAN_SHUTDOWN_TERMINAL = new Permission("CAN_SHUTDOWN_TERMINAL", "F_CST", false, null);

		public static readonly Permission CAN_CLOSE_APPLICATION = new Permission("CAN_CLOSE_APPLICATION", "F_CA", false, null);

		/// <summary>
		/// AUTO_CLOSE_ORDERS_IN_CREDIT and EXCEED_CHECK_LIMIT below also lack the CAN_ prefix. The
		/// constructor treats them no differently.
		/// </summary>
		public static readonly Permission AUTO_CLOSE_ORDERS_IN_CREDIT = new Permission("AUTO_CLOSE_ORDERS_IN_CREDIT", "F_ACO", false, null);

		public static readonly Permission EXCEED_CHECK_LIMIT = new Permission("EXCEED_CHECK_LIMIT", "F_ECL", false, null);

		/// <summary>
		/// The code begins with D_ although its neighbours use F_. Position in the declaration list
		/// has no effect on Code, which comes only from this literal.
		/// </summary>
		public static readonly Permission CAN_DEPOSIT_PAYMENT_BY_CARD_NUMBER = new Permission("CAN_DEPOSIT_PAYMENT_BY_CARD_NUMBER", "D_DOCN", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_APPROVE_POINTS_ACCURAL is built from the key exactly as
		/// written.
		/// </summary>
		public static readonly Permission CAN_APPROVE_POINTS_ACCURAL = new Permission("CAN_APPROVE_POINTS_ACCURAL", "F_APA", false, null);

		public static readonly Permission CAN_VIEW_PERSONAL_SALARY_DATA = new Permission("CAN_VIEW_PERSONAL_SALARY_DATA", "F_VPSD", false, null);

		public static readonly Permission CAN_SEE_WAITERS_DEBT = new Permission("CAN_SEE_WAITERS_DEBT", "F_SWD", false, null);

		public static readonly Permission CAN_CLOCK_OUT_WITH_DEBT = new Permission("CAN_CLOCK_OUT_WITH_DEBT", "F_COWD", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_PAY_AS_WAITER. Like its neighbours it carries false and
		/// null.
		/// </summary>
		public static readonly Permission CAN_PAY_AS_WAITER = new Permission("CAN_PAY_AS_WAITER", "F_PAW", false, null);

		public static readonly Permission CAN_VIEW_REGISTER_EXT_REPORT = new Permission("CAN_VIEW_REGISTER_EXT_REPORT", "F_REREP", false, null);

		public static readonly Permission CAN_IGNORE_PRICE_SCHEDULE = new Permission("CAN_IGNORE_PRICE_SCHEDULE", "F_IPS", false, null);

		public static readonly Permission CAN_CONFIRM_WORK_AS_UNSCHEDULED = new Permission("CAN_CONFIRM_WORK_AS_UNSCHEDULED", "F_CWAUS", false, null);

		/// <summary>
		/// Code F_EFA for CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT. The following CAN_CHANGE_WEIGHT uses
		/// F_CW.
		/// </summary>
		public static readonly Permission CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT = new Permission("CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT", "F_EFA", false, null);

		public static readonly Permission CAN_CHANGE_WEIGHT = new Permission("CAN_CHANGE_WEIGHT", "F_CW", false, null);

		/// <summary>
		/// First constant with a region: RegionalFeatureId.EGAIS is stored, so RegionalFeatureId
		/// returns that member instead of null. Its responsible flag stays false, so region and
		/// responsibility vary independently.
		/// </summary>
		public static readonly Permission CAN_UNSEAL_BOTTLE = new Permission("CAN_UNSEAL_BOTTLE", "F_CUB", false, RegionalFeatureId.EGAIS);

		/// <summary>
		/// Back to a null region. Only this group's CAN_UNSEAL_BOTTLE, CAN_ACCESS_MERCURY and the
		/// two EGAIS document constants pass a region.
		/// </summary>
		public static readonly Permission CAN_SETUP_HARDWARE = new Permission("CAN_SETUP_HARDWARE", "F_HS", false, null);

		/// <summary>
		/// CAN_VIEW_KITCHEN_DISPLAY and CAN_EDIT_KITCHEN_SETTINGS use codes F_KDS and F_EKDS. Their
		/// Parse cases are indented differently but behave like the rest.
		/// </summary>
		public static readonly Permission CAN_VIEW_KITCHEN_DISPLAY = new Permission("CAN_VIEW_KITCHEN_DISPLAY", "F_KDS", false, null);

		public static readonly Permission CAN_EDIT_KITCHEN_SETTINGS = new Permission("CAN_EDIT_KITCHEN_SETTINGS", "F_EKDS", false, null);

		/// <summary>
		/// Last entry of the opening F_ run. From CAN_ACCESS_FINANCES on, codes mostly start with
		/// B_, with exceptions such as F_CDOID.
		/// </summary>
		public static readonly Permission CAN_EXIT_NO_PRINT = new Permission("CAN_EXIT_NO_PRINT", "F_ENP", false, null);

		/// <summary>
		/// First B_ code. Resource key PERMISSION_NAME_CAN_ACCESS_FINANCES; still false and null.
		/// </summary>
		public static readonly Permission CAN_ACCESS_FINANCES = new Permission("CAN_ACCESS_FINANCES", "B_FIN", false, null);

		/// <summary>
		/// View and edit pairs such as the chart-of-accounts and cash-book constants are separate
		/// objects. Holding one instance implies nothing about the other within this class.
		/// </summary>
		public static readonly Permission CAN_VIEW_CHART_OF_ACCOUNTS = new Permission("CAN_VIEW_CHART_OF_ACCOUNTS", "B_VCOA", false, null);

		public static readonly Permission CAN_EDIT_CHART_OF_ACCOUNTS = new Permission("CAN_EDIT_CHART_OF_ACCOUNTS", "B_ECOA", false, null);

		public static readonly Permission CAN_VIEW_CASH_BOOK = new Permission("CAN_VIEW_CASH_BOOK", "B_MCB", false, null);

		public static readonly Permission CAN_EDIT_CASH_BOOK = new Permission("CAN_EDIT_CASH_BOOK", "B_ECB", false, null);

		public static readonly Permission CAN_VIEW_CASH_FLOW_REPORT = new Permission("CAN_VIEW_CASH_FLOW_REPORT", "B_VCFR", false, null);

		public static readonly Permission CAN_VIEW_BALANCE_SHEET_REPORT = new Permission("CAN_VIEW_BALANCE_SHEET_REPORT", "B_VBALR", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_VIEW_PANDL_REPORT is formed the same way as every other
		/// key.
		/// </summary>
		public static readonly Permission CAN_VIEW_PANDL_REPORT = new Permission("CAN_VIEW_PANDL_REPORT", "B_VPLR", false, null);

		public static readonly Permission CAN_VIEW_OLAP_TRANSACTIONS_REPORT = new Permission("CAN_VIEW_OLAP_TRANSACTIONS_REPORT", "B_VOTR", false, null);

		public static readonly Permission CAN_EDIT_CASH_FLOW_ARTICLES = new Permission("CAN_EDIT_CASH_FLOW_ARTICLES", "B_ECFA", false, null);

		/// <summary>
		/// Four service constants with codes B_ESRV, B_SRVV, B_SRVC and B_SRVR, all false and null.
		/// </summary>
		public static readonly Permission CAN_CREATE_AND_EDIT_SERVICES = new Permission("CAN_CREATE_AND_EDIT_SERVICES", "B_ESRV", false, null);

		public static readonly Permission CAN_VIEW_SERVICES = new Permission("CAN_VIEW_SERVICES", "B_SRVV", false, null);

		public static readonly Permission CAN_CREATE_AND_EDIT_SERVICES_WITHOUT_PROCESSING = new Permission("CAN_CREATE_AND_EDIT_SERVICES_WITHOUT_PROCESSING", "B_SRVC", false, null);

		public static readonly Permission CAN_PROCESS_SERVICES = new Permission("CAN_PROCESS_SERVICES", "B_SRVR", false, null);

		public static readonly Permission CAN_WORK_WITH_SERVICE_FEE = new Permission("CAN_WORK_WITH_SERVICE_FEE", "B_SCH", false, null);

		/// <summary>
		/// CAN_ACCESS_INVENTORY passes false even though the five constants right after it pass
		/// true. The flag is set constant by constant, not inherited from a neighbour.
		/// </summary>
		public static readonly Permission CAN_ACCESS_INVENTORY = new Permission("CAN_ACCESS_INVENTORY", "B_STO", false, null);

		/// <summary>
		/// First true responsible flag. ResponsiblePermission returns true for this constant and
		/// the next four, then false for CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE.
		/// </summary>
		public static readonly Permission CAN_EDIT_NOMENCLATURE = new Permission("CAN_EDIT_NOMENCLATURE", "B_EN", true, null);

		public static readonly Permission CAN_VIEW_NOMENCLATURE = new Permission("CAN_VIEW_NOMENCLATURE", "B_VN", true, null);

		public static readonly Permission CAN_CREATE_PRODUCT_CATEGORY = new Permission("CAN_CREATE_PRODUCT_CATEGORY", "B_CPC", true, null);

		/// <summary>
		/// CAN_WRITEOFF_TO_NEGATIVE_BALANCES and CAN_INCOME_ON_NEGATIVE_BALANCES both pass true.
		/// Their codes are B_WNB and B_INB.
		/// </summary>
		public static readonly Permission CAN_WRITEOFF_TO_NEGATIVE_BALANCES = new Permission("CAN_WRITEOFF_TO_NEGATIVE_BALANCES", "B_WNB", true, null);

		public static readonly Permission CAN_INCOME_ON_NEGATIVE_BALANCES = new Permission("CAN_INCOME_ON_NEGATIVE_BALANCES", "B_INB", true, null);

		/// <summary>
		/// Passes false inside a run of true values. CAN_VIEW_ALLTYPES_IN_DOCUMENT below returns to
		/// true, and CAN_CHANGE_PRICE_LISTS after it is false again.
		/// </summary>
		public static readonly Permission CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE = new Permission("CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE", "B_TID", false, null);

		public static readonly Permission CAN_VIEW_ALLTYPES_IN_DOCUMENT = new Permission("CAN_VIEW_ALLTYPES_IN_DOCUMENT", "B_CAD", true, null);

		/// <summary>
		/// False again. A maintainer copying a neighbour's line must set the third argument
		/// deliberately, because adjacent constants differ.
		/// </summary>
		public static readonly Permission CAN_CHANGE_PRICE_LISTS = new Permission("CAN_CHANGE_PRICE_LISTS", "B_CHL", false, null);

		/// <summary>
		/// Starts the CREATE, VIEW and REALIZATION triples for writeoffs, transformations,
		/// production, sales and internal invoices. Each member passes true, and the codes end in
		/// C, V and R, for example B_WOFFC, B_WOFFV and B_WOFFR.
		/// </summary>
		public static readonly Permission CAN_ACCESS_WRITEOFF_CREATE = new Permission("CAN_ACCESS_WRITEOFF_CREATE", "B_WOFFC", true, null);

		public static readonly Permission CAN_ACCESS_WRITEOFF_VIEW = new Permission("CAN_ACCESS_WRITEOFF_VIEW", "B_WOFFV", true, null);

		public static readonly Permission CAN_ACCESS_WRITEOFF_REALIZATION = new Permission("CAN_ACCESS_WRITEOFF_REALIZATION", "B_WOFFR", true, null);

		public static readonly Permission CAN_ACCESS_TRANSFORMATION_CREATE = new Permission("CAN_ACCESS_TRANSFORMATION_CREATE", "B_TRANSC", true, null);

		public static readonly Permission CAN_ACCESS_TRANSFORMATION_VIEW = new Permission("CAN_ACCESS_TRANSFORMATION_VIEW", "B_TRANSV", true, null);

		public static readonly Permission CAN_ACCESS_TRANSFORMATION_REALIZATION = new Permission("CAN_ACCESS_TRANSFORMATION_REALIZATION", "B_TRANSR", true, null);

		/// <summary>
		/// CAN_ACCESS_PRODUCTION_CREATE and its siblings are distinct from CAN_ACCESS_PRODUCTION
		/// further down, which passes false. A shared key prefix carries no shared flag.
		/// </summary>
		public static readonly Permission CAN_ACCESS_PRODUCTION_CREATE = new Permission("CAN_ACCESS_PRODUCTION_CREATE", "B_PRODNC", true, null);

		public static readonly Permission CAN_ACCESS_PRODUCTION_VIEW = new Permission("CAN_ACCESS_PRODUCTION_VIEW", "B_PRODNV", true, null);

		public static readonly Permission CAN_ACCESS_PRODUCTION_REALIZATION = new Permission("CAN_ACCESS_PRODUCTION_REALIZATION", "B_PRODNR", true, null);

		public static readonly Permission CAN_ACCESS_SALES_CREATE = new Permission("CAN_ACCESS_SALES_CREATE", "B_SALEC", true, null);

		public static readonly Permission CAN_ACCESS_SALES_VIEW = new Permission("CAN_ACCESS_SALES_VIEW", "B_SALEV", true, null);

		public static readonly Permission CAN_ACCESS_SALES_REALIZATION = new Permission("CAN_ACCESS_SALES_REALIZATION", "B_SALER", true, null);

		/// <summary>
		/// The internal-invoice triple uses codes B_INTINVC, B_INTINVV and B_INTINVR, all true.
		/// </summary>
		public static readonly Permission CAN_ACCESS_INTERNAL_INVOICES_CREATE = new Permission("CAN_ACCESS_INTERNAL_INVOICES_CREATE", "B_INTINVC", true, null);

		public static readonly Permission CAN_ACCESS_INTERNAL_INVOICES_VIEW = new Permission("CAN_ACCESS_INTERNAL_INVOICES_VIEW", "B_INTINVV", true, null);

		public static readonly Permission CAN_ACCESS_INTERNAL_INVOICES_REALIZATION = new Permission("CAN_ACCESS_INTERNAL_INVOICES_REALIZATION", "B_INTINVR", true, null);

		/// <summary>
		/// A single true constant after the internal-invoice triple, code B_CRMULTII.
		/// </summary>
		public static readonly Permission CAN_CREATE_MULTIDEPARTMENT_INTERNAL_INVOICES = new Permission("CAN_CREATE_MULTIDEPARTMENT_INTERNAL_INVOICES", "B_CRMULTII", true, null);

		/// <summary>
		/// The invoice group has four members, ending with CAN_ACCESS_INVOICE_PAYMENT and code
		/// B_INVP. All four pass true.
		/// </summary>
		public static readonly Permission CAN_ACCESS_INVOICE_CREATE = new Permission("CAN_ACCESS_INVOICE_CREATE", "B_INVC", true, null);

		public static readonly Permission CAN_ACCESS_INVOICE_VIEW = new Permission("CAN_ACCESS_INVOICE_VIEW", "B_INVV", true, null);

		public static readonly Permission CAN_ACCESS_INVOICE_REALIZATION = new Permission("CAN_ACCESS_INVOICE_REALIZATION", "B_INVR", true, null);

		public static readonly Permission CAN_ACCESS_INVOICE_PAYMENT = new Permission("CAN_ACCESS_INVOICE_PAYMENT", "B_INVP", true, null);

		/// <summary>
		/// Returned-invoice triple, codes B_RINVC, B_RINVV and B_RINVR, all true. It is separate
		/// from the incoming-returned triple declared later.
		/// </summary>
		public static readonly Permission CAN_ACCESS_RETURNEDINVOICE_CREATE = new Permission("CAN_ACCESS_RETURNEDINVOICE_CREATE", "B_RINVC", true, null);

		public static readonly Permission CAN_ACCESS_RETURNEDINVOICE_VIEW = new Permission("CAN_ACCESS_RETURNEDINVOICE_VIEW", "B_RINVV", true, null);

		public static readonly Permission CAN_ACCESS_RETURNEDINVOICE_REALIZATION = new Permission("CAN_ACCESS_RETURNEDINVOICE_REALIZATION", "B_RINVR", true, null);

		/// <summary>
		/// Three document-editing constants, codes B_EBDD, B_CEDN and B_CEDT, all with responsible
		/// true.
		/// </summary>
		public static readonly Permission CAN_EDIT_BACKDATE_DOCUMENTS = new Permission("CAN_EDIT_BACKDATE_DOCUMENTS", "B_EBDD", true, null);

		public static readonly Permission CAN_EDIT_DOCUMENT_NUMBER = new Permission("CAN_EDIT_DOCUMENT_NUMBER", "B_CEDN", true, null);

		public static readonly Permission CAN_EDIT_DOCUMENT_TIME = new Permission("CAN_EDIT_DOCUMENT_TIME", "B_CEDT", true, null);

		/// <summary>
		/// CAN_WORK_WITH_CORRECTED_DOCUMENTS passes false between two runs of true values.
		/// </summary>
		public static readonly Permission CAN_WORK_WITH_CORRECTED_DOCUMENTS = new Permission("CAN_WORK_WITH_CORRECTED_DOCUMENTS", "B_WWCD", false, null);

		/// <summary>
		/// Disassembly triple B_DASMC, B_DASMV and B_DASMR, all true. The prepared-register triple
		/// below follows the same pattern.
		/// </summary>
		public static readonly Permission CAN_ACCESS_DISASSEMBLES_CREATE = new Permission("CAN_ACCESS_DISASSEMBLES_CREATE", "B_DASMC", true, null);

		public static readonly Permission CAN_ACCESS_DISASSEMBLES_VIEW = new Permission("CAN_ACCESS_DISASSEMBLES_VIEW", "B_DASMV", true, null);

		public static readonly Permission CAN_ACCESS_DISASSEMBLES_REALIZATION = new Permission("CAN_ACCESS_DISASSEMBLES_REALIZATION", "B_DASMR", true, null);

		public static readonly Permission CAN_ACCESS_PREPAREDREGISTER_CREATE = new Permission("CAN_ACCESS_PREPAREDREGISTER_CREATE", "B_APRC", true, null);

		public static readonly Permission CAN_ACCESS_PREPAREDREGISTER_VIEW = new Permission("CAN_ACCESS_PREPAREDREGISTER_VIEW", "B_APRV", true, null);

		public static readonly Permission CAN_ACCESS_PREPAREDREGISTER_REALIZATION = new Permission("CAN_ACCESS_PREPAREDREGISTER_REALIZATION", "B_APRR", true, null);

		/// <summary>
		/// CAN_EDIT_SHARED_OLAP_REPORTS passes false. The three incoming-returned constants that
		/// follow pass true.
		/// </summary>
		public static readonly Permission CAN_EDIT_SHARED_OLAP_REPORTS = new Permission("CAN_EDIT_SHARED_OLAP_REPORTS", "B_ESOR", false, null);

		/// <summary>
		/// Codes B_RPURC, B_RPURV and B_RPURR. Resource keys such as
		/// PERMISSION_NAME_CAN_ACCESS_INCOMING_RETURNED_INV_CREATE keep the shortened INV from the
		/// key.
		/// </summary>
		public static readonly Permission CAN_ACCESS_INCOMING_RETURNED_INV_CREATE = new Permission("CAN_ACCESS_INCOMING_RETURNED_INV_CREATE", "B_RPURC", true, null);

		public static readonly Permission CAN_ACCESS_INCOMING_RETURNED_INV_VIEW = new Permission("CAN_ACCESS_INCOMING_RETURNED_INV_VIEW", "B_RPURV", true, null);

		public static readonly Permission CAN_ACCESS_INCOMING_RETURNED_INV_REALIZATION = new Permission("CAN_ACCESS_INCOMING_RETURNED_INV_REALIZATION", "B_RPURR", true, null);

		/// <summary>
		/// CAN_VIEW_INDEPENDENT_PRICE_LIST passes false and null.
		/// </summary>
		public static readonly Permission CAN_VIEW_INDEPENDENT_PRICE_LIST = new Permission("CAN_VIEW_INDEPENDENT_PRICE_LIST", "B_IPLV", false, null);

		/// <summary>
		/// The second constant with a region, storing RegionalFeatureId.MERCURY. RegionalFeatureId
		/// returns that member while ResponsiblePermission stays false.
		/// </summary>
		public static readonly Permission CAN_ACCESS_MERCURY = new Permission("CAN_ACCESS_MERCURY", "B_AMERC", false, RegionalFeatureId.MERCURY);

		/// <summary>
		/// Seven scheduled-payment and scheduled-income constants follow, all false and null. Their
		/// codes start B_ESP, B_VSP, B_ESI or B_VSI.
		/// </summary>
		public static readonly Permission CAN_EDIT_SCHEDULED_PAYMENTS_REQUEST = new Permission("CAN_EDIT_SCHEDULED_PAYMENTS_REQUEST", "B_ESPR", false, null);

		public static readonly Permission CAN_VIEW_SCHEDULED_PAYMENTS_REQUEST = new Permission("CAN_VIEW_SCHEDULED_PAYMENTS_REQUEST", "B_VSPR", false, null);

		public static readonly Permission CAN_EDIT_SCHEDULED_PAYMENTS = new Permission("CAN_EDIT_SCHEDULED_PAYMENTS", "B_ESP", false, null);

		public static readonly Permission CAN_VIEW_SCHEDULED_PAYMENTS = new Permission("CAN_VIEW_SCHEDULED_PAYMENTS", "B_VSP", false, null);

		public static readonly Permission CAN_VIEW_SCHEDULED_PAYMENTS_CHART = new Permission("CAN_VIEW_SCHEDULED_PAYMENTS_CHART", "B_VSPC", false, null);

		public static readonly Permission CAN_EDIT_SCHEDULED_INCOMINGS = new Permission("CAN_EDIT_SCHEDULED_INCOMINGS", "B_ESI", false, null);

		public static readonly Permission CAN_VIEW_SCHEDULED_INCOMINGS = new Permission("CAN_VIEW_SCHEDULED_INCOMINGS", "B_VSI", false, null);

		/// <summary>
		/// Production-order triple B_APOC, B_APOV and B_APOR, plus
		/// CAN_EDIT_PROCESSED_PRODUCTIONORDER. All four pass true.
		/// </summary>
		public static readonly Permission CAN_ACCESS_PRODUCTIONORDER_CREATE = new Permission("CAN_ACCESS_PRODUCTIONORDER_CREATE", "B_APOC", true, null);

		public static readonly Permission CAN_ACCESS_PRODUCTIONORDER_VIEW = new Permission("CAN_ACCESS_PRODUCTIONORDER_VIEW", "B_APOV", true, null);

		public static readonly Permission CAN_ACCESS_PRODUCTIONORDER_REALIZATION = new Permission("CAN_ACCESS_PRODUCTIONORDER_REALIZATION", "B_APOR", true, null);

		public static readonly Permission CAN_EDIT_PROCESSED_PRODUCTIONORDER = new Permission("CAN_EDIT_PROCESSED_PRODUCTIONORDER", "B_CEPPO", true, null);

		/// <summary>
		/// Five fuel constants, all true. The gaging pair uses codes B_VFCA and B_VECA.
		/// </summary>
		public static readonly Permission CAN_VIEW_FUEL_ACCEPTANCE = new Permission("CAN_VIEW_FUEL_ACCEPTANCE", "B_VFAD", true, null);

		public static readonly Permission CAN_CREATE_FUEL_ACCEPTANCE = new Permission("CAN_CREATE_FUEL_ACCEPTANCE", "B_CFAD", true, null);

		public static readonly Permission CAN_MANUAL_EDIT_FUEL_ACCEPTANCE = new Permission("CAN_MANUAL_EDIT_FUEL_ACCEPTANCE", "B_MEFAD", true, null);

		public static readonly Permission CAN_VIEW_FUEL_GAGING = new Permission("CAN_VIEW_FUEL_GAGING", "B_VFCA", true, null);

		public static readonly Permission CAN_CREATE_FUEL_GAGING = new Permission("CAN_CREATE_FUEL_GAGING", "B_VECA", true, null);

		/// <summary>
		/// CAN_CLOSE_PERIOD and CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD both pass true. Their codes
		/// are B_CCLP and B_WCP.
		/// </summary>
		public static readonly Permission CAN_CLOSE_PERIOD = new Permission("CAN_CLOSE_PERIOD", "B_CCLP", true, null);

		public static readonly Permission CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD = new Permission("CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD", "B_WCP", true, null);

		/// <summary>
		/// The code starts with F_ although it sits among B_ codes, and the flag is false. Both
		/// come only from this line's literals.
		/// </summary>
		public static readonly Permission CAN_CREATE_DOCUMENTS_OUT_OF_INVENTORY_DAY = new Permission("CAN_CREATE_DOCUMENTS_OUT_OF_INVENTORY_DAY", "F_CDOID", false, null);

		/// <summary>
		/// Four CAN_EDIT_PROCESSED_ constants for incoming, outgoing and internal invoices and for
		/// writeoffs, all true. Their codes are B_INVE, B_OINVE, B_INTE and B_WOFFE.
		/// </summary>
		public static readonly Permission CAN_EDIT_PROCESSED_INCOMING_INVOICES = new Permission("CAN_EDIT_PROCESSED_INCOMING_INVOICES", "B_INVE", true, null);

		public static readonly Permission CAN_EDIT_PROCESSED_OUTGOING_INVOICES = new Permission("CAN_EDIT_PROCESSED_OUTGOING_INVOICES", "B_OINVE", true, null);

		public static readonly Permission CAN_EDIT_PROCESSED_INTERNAL_INVOICES = new Permission("CAN_EDIT_PROCESSED_INTERNAL_INVOICES", "B_INTE", true, null);

		public static readonly Permission CAN_EDIT_PROCESSED_WRITEOFFS = new Permission("CAN_EDIT_PROCESSED_WRITEOFFS", "B_WOFFE", true, null);

		/// <summary>
		/// CAN_ACCESS_PRODUCTION passes false, while the six production-related constants right
		/// after it pass true.
		/// </summary>
		public static readonly Permission CAN_ACCESS_PRODUCTION = new Permission("CAN_ACCESS_PRODUCTION", "B_PRO", false, null);

		/// <summary>
		/// CAN_ACCESS_PRODUCTION_ORDERS_FROM and _TO differ only in their last segment. They are
		/// separate Parse cases with codes B_PRORF and B_PRORT.
		/// </summary>
		public static readonly Permission CAN_ACCESS_PRODUCTION_ORDERS_FROM = new Permission("CAN_ACCESS_PRODUCTION_ORDERS_FROM", "B_PRORF", true, null);

		public static readonly Permission CAN_ACCESS_PRODUCTION_ORDERS_TO = new Permission("CAN_ACCESS_PRODUCTION_ORDERS_TO", "B_PRORT", true, null);

		public static readonly Permission CAN_ACCESS_PRODUCTION_BLANKS = new Permission("CAN_ACCESS_PRODUCTION_BLANKS", "B_PRB", true, null);

		public static readonly Permission CAN_ACCESS_CONSOLIDATED_ORDERS = new Permission("CAN_ACCESS_CONSOLIDATED_ORDERS", "B_CNOR", true, null);

		public static readonly Permission CAN_ACCESS_OVERDUE_ORDERS = new Permission("CAN_ACCESS_OVERDUE_ORDERS", "B_OVOR", true, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_SHIP_ORDERS; true like its neighbours.
		/// </summary>
		public static readonly Permission CAN_SHIP_ORDERS = new Permission("CAN_SHIP_ORDERS", "B_SHIP", true, null);

		/// <summary>
		/// The three menu-order constants and CAN_VIEW_QUICK_MENU all pass true. Their codes are
		/// B_ROMENOR, B_MENOR, B_PMENOR and B_QMENU.
		/// </summary>
		public static readonly Permission CAN_READ_MENU_ORDERS = new Permission("CAN_READ_MENU_ORDERS", "B_ROMENOR", true, null);

		public static readonly Permission CAN_ACCESS_MENU_ORDERS = new Permission("CAN_ACCESS_MENU_ORDERS", "B_MENOR", true, null);

		public static readonly Permission CAN_PROCESS_MENU_ORDERS = new Permission("CAN_PROCESS_MENU_ORDERS", "B_PMENOR", true, null);

		public static readonly Permission CAN_VIEW_QUICK_MENU = new Permission("CAN_VIEW_QUICK_MENU", "B_QMENU", true, null);

		/// <summary>
		/// The last true constant before CAN_ACCESS_PERSONNEL returns to false.
		/// </summary>
		public static readonly Permission CAN_FILL_INVENTORY_BY_REMAINS = new Permission("CAN_FILL_INVENTORY_BY_REMAINS", "B_FIBR", true, null);

		/// <summary>
		/// Starts a mostly false run of personnel, guest and supplier constants. Within it, only
		/// the two employee-payment constants pass true.
		/// </summary>
		public static readonly Permission CAN_ACCESS_PERSONNEL = new Permission("CAN_ACCESS_PERSONNEL", "B_PER", false, null);

		public static readonly Permission CAN_ACCESS_GUEST = new Permission("CAN_ACCESS_GUEST", "B_GUEST", false, null);

		public static readonly Permission CAN_EXPORT_GUESTS_LIST = new Permission("CAN_EXPORT_GUESTS_LIST", "B_EGL", false, null);

		public static readonly Permission CAN_ACCESS_SUPPLIER = new Permission("CAN_ACCESS_SUPPLIER", "B_SUPP", false, null);

		/// <summary>
		/// CAN_READ_EMPLOYEES_PAYMENT passes true with code B_REP, and CAN_EDIT_EMPLOYEES_PAYMENT
		/// below passes true with B_EEP.
		/// </summary>
		public static readonly Permission CAN_READ_EMPLOYEES_PAYMENT = new Permission("CAN_READ_EMPLOYEES_PAYMENT", "B_REP", true, null);

		public static readonly Permission CAN_EDIT_EMPLOYEES_PAYMENT = new Permission("CAN_EDIT_EMPLOYEES_PAYMENT", "B_EEP", true, null);

		/// <summary>
		/// CAN_EDIT_EMPLOYEES and CAN_VIEW_EMPLOYEES pass false, unlike the payment pair just
		/// above.
		/// </summary>
		public static readonly Permission CAN_EDIT_EMPLOYEES = new Permission("CAN_EDIT_EMPLOYEES", "B_EE", false, null);

		public static readonly Permission CAN_VIEW_EMPLOYEES = new Permission("CAN_VIEW_EMPLOYEES", "B_VE", false, null);

		/// <summary>
		/// Eight CAN_ACCESS_USER_CARD_ constants, all false and null. Their codes start with B_UC.
		/// </summary>
		public static readonly Permission CAN_ACCESS_USER_CARD_MAIN = new Permission("CAN_ACCESS_USER_CARD_MAIN", "B_UCM", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_ADDITIONAL_INFORMATION = new Permission("CAN_ACCESS_USER_CARD_ADDITIONAL_INFORMATION", "B_UCADI", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_PASSPORT = new Permission("CAN_ACCESS_USER_CARD_PASSPORT", "B_UCDOC", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_PHOTO = new Permission("CAN_ACCESS_USER_CARD_PHOTO", "B_UCPH", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_AVAILABILITY = new Permission("CAN_ACCESS_USER_CARD_AVAILABILITY", "B_UCA", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_MEDICAL_ANALYSIS = new Permission("CAN_ACCESS_USER_CARD_MEDICAL_ANALYSIS", "B_UCMB", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_PRICE_CONTROL = new Permission("CAN_ACCESS_USER_CARD_PRICE_CONTROL", "B_UCPC", false, null);

		public static readonly Permission CAN_ACCESS_USER_CARD_JUR_PERSON = new Permission("CAN_ACCESS_USER_CARD_JUR_PERSON", "B_UCLE", false, null);

		/// <summary>
		/// CAN_VIEW_PERMISSIONS and CAN_EDIT_PERMISSIONS pass true. B_VP here differs from the F_VP
		/// of CAN_VIEW_AND_EDIT_PREPAY only in its first letter.
		/// </summary>
		public static readonly Permission CAN_VIEW_PERMISSIONS = new Permission("CAN_VIEW_PERMISSIONS", "B_VP", true, null);

		public static readonly Permission CAN_EDIT_PERMISSIONS = new Permission("CAN_EDIT_PERMISSIONS", "B_EP", true, null);

		/// <summary>
		/// Six view constants for roles, session types, attendance types, penalty types, bonus
		/// types and the employees journal, all false. Their codes start with B_CV.
		/// </summary>
		public static readonly Permission CAN_VIEW_ROLES = new Permission("CAN_VIEW_ROLES", "B_CVR", false, null);

		public static readonly Permission CAN_VIEW_SESSION_TYPES = new Permission("CAN_VIEW_SESSION_TYPES", "B_CVST", false, null);

		public static readonly Permission CAN_VIEW_ATTENDANCE_TYPES = new Permission("CAN_VIEW_ATTENDANCE_TYPES", "B_CVAT", false, null);

		public static readonly Permission CAN_VIEW_PENALTIE_TYPES = new Permission("CAN_VIEW_PENALTIE_TYPES", "B_CVPT", false, null);

		public static readonly Permission CAN_VIEW_BONUS_TYPES = new Permission("CAN_VIEW_BONUS_TYPES", "B_CVBT", false, null);

		public static readonly Permission CAN_VIEW_EMPLOYEES_JOURNAL = new Permission("CAN_VIEW_EMPLOYEES_JOURNAL", "B_CVEJ", false, null);

		/// <summary>
		/// CAN_EDIT_EMPLOYEES_JOURNAL_IN_CLOSING_PERIOD passes false, whereas
		/// CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD passes true. The flags of similarly named
		/// constants are unrelated.
		/// </summary>
		public static readonly Permission CAN_EDIT_EMPLOYEES_JOURNAL_IN_CLOSING_PERIOD = new Permission("CAN_EDIT_EMPLOYEES_JOURNAL_IN_CLOSING_PERIOD", "B_EAP", false, null);

		public static readonly Permission CAN_ACCESS_SCHEDULES = new Permission("CAN_ACCESS_SCHEDULES", "B_SCHED", false, null);

		public static readonly Permission CAN_ACCESS_ATTENDANCES = new Permission("CAN_ACCESS_ATTENDANCES", "B_TIME", false, null);

		public static readonly Permission CAN_ACCESS_BONUSES_AND_PENALTIES = new Permission("CAN_ACCESS_BONUSES_AND_PENALTIES", "B_BAP", false, null);

		/// <summary>
		/// Payroll edit and view plus CAN_PAY_TO_EMPLOYEES pass true, with codes B_EPP, B_VPP and
		/// B_PAY.
		/// </summary>
		public static readonly Permission CAN_EDIT_EMPLOYEES_PAYROLL = new Permission("CAN_EDIT_EMPLOYEES_PAYROLL", "B_EPP", true, null);

		public static readonly Permission CAN_VIEW_EMPLOYEES_PAYROLL = new Permission("CAN_VIEW_EMPLOYEES_PAYROLL", "B_VPP", true, null);

		public static readonly Permission CAN_PAY_TO_EMPLOYEES = new Permission("CAN_PAY_TO_EMPLOYEES", "B_PAY", true, null);

		/// <summary>
		/// CAN_ACCESS_MEDICAL_ANALYSIS is separate from CAN_ACCESS_USER_CARD_MEDICAL_ANALYSIS
		/// above. The codes are B_MED and B_UCMB.
		/// </summary>
		public static readonly Permission CAN_ACCESS_MEDICAL_ANALYSIS = new Permission("CAN_ACCESS_MEDICAL_ANALYSIS", "B_MED", false, null);

		public static readonly Permission CAN_USE_DISCOUNT_SYSTEM = new Permission("CAN_USE_DISCOUNT_SYSTEM", "B_CUDS", false, null);

		public static readonly Permission CAN_ACCESS_COUNTERAGENTS = new Permission("CAN_ACCESS_COUNTERAGENTS", "B_CTR", false, null);

		/// <summary>
		/// Administration, accounting-settings, announcements and close-period-settings constants
		/// all pass false and null.
		/// </summary>
		public static readonly Permission CAN_ACCESS_ADMINISTRATION = new Permission("CAN_ACCESS_ADMINISTRATION", "B_ADM", false, null);

		public static readonly Permission CAN_EDIT_ACCOUNTING_SETTINGS = new Permission("CAN_EDIT_ACCOUNTING_SETTINGS", "B_EAS", false, null);

		public static readonly Permission CAN_EDIT_ANNOUNCEMENTS = new Permission("CAN_EDIT_ANNOUNCEMENTS", "B_EA", false, null);

		public static readonly Permission CAN_VIEW_CLOSE_PERIOD_SETTINGS = new Permission("CAN_VIEW_CLOSE_PERIOD_SETTINGS", "B_VCPS", false, null);

		public static readonly Permission CAN_ACCESS_SYNCHRO_MONITOR = new Permission("CAN_ACCESS_SYNCHRO_MONITOR", "B_SYNC_MON", false, null);

		public static readonly Permission CAN_ACCESS_EXCHANGE = new Permission("CAN_ACCESS_EXCHANGE", "B_EXC", false, null);

		public static readonly Permission CAN_IMPORT_FROM_RMS = new Permission("CAN_IMPORT_FROM_RMS", "B_RMS_IMP", false, null);

		/// <summary>
		/// CAN_ACCESS_REPORTS and CAN_ACCESS_SALES below are shorter keys than
		/// CAN_ACCESS_SALES_REPORTS and the CAN_ACCESS_SALES_ triple. Parse keeps each apart by
		/// exact match.
		/// </summary>
		public static readonly Permission CAN_ACCESS_REPORTS = new Permission("CAN_ACCESS_REPORTS", "B_RPT", false, null);

		public static readonly Permission CAN_ACCESS_SALES = new Permission("CAN_ACCESS_SALES", "B_SALE", false, null);

		/// <summary>
		/// Three CAN_ACCESS_TO_ constants with codes B_ACO, B_APIO and B_APT.
		/// </summary>
		public static readonly Permission CAN_ACCESS_TO_CASH_OPERATIONS = new Permission("CAN_ACCESS_TO_CASH_OPERATIONS", "B_ACO", false, null);

		public static readonly Permission CAN_ACCESS_TO_PAY_IN_OUT = new Permission("CAN_ACCESS_TO_PAY_IN_OUT", "B_APIO", false, null);

		public static readonly Permission CAN_ACCESS_TO_PAYMENT_TYPES = new Permission("CAN_ACCESS_TO_PAYMENT_TYPES", "B_APT", false, null);

		public static readonly Permission CAN_VIEW_DELETIONS_REASONS = new Permission("CAN_VIEW_DELETIONS_REASONS", "B_VDR", false, null);

		public static readonly Permission CAN_EDIT_AGGREGATOR_COMMISSION_TYPE = new Permission("CAN_EDIT_AGGREGATOR_COMMISSION_TYPE", "B_AGRCOM", false, null);

		public static readonly Permission CAN_EDIT_TIPS_TYPE = new Permission("CAN_EDIT_TIPS_TYPE", "B_CET", false, null);

		public static readonly Permission CAN_VIEW_TRANSACTIONS_JOURNAL = new Permission("CAN_VIEW_TRANSACTIONS_JOURNAL", "B_VTJ", false, null);

		/// <summary>
		/// Resource key PERMISSION_NAME_CAN_LAUNCH_FRONT_OFFICE; false and null.
		/// </summary>
		public static readonly Permission CAN_LAUNCH_FRONT_OFFICE = new Permission("CAN_LAUNCH_FRONT_OFFICE", "B_LFO", false, null);

		public static readonly Permission CAN_LAUNCH_BRARATRO_DJ = new Permission("CAN_LAUNCH_BRARATRO_DJ", "B_LIDJ", false, null);

		public static readonly Permission CAN_ACCESS_SALES_REPORTS = new Permission("CAN_ACCESS_SALES_REPORTS", "B_CASR", false, null);

		/// <summary>
		/// Inventory view, edit, date-and-store and process constants pass true. They are the last
		/// true values in the declaration list.
		/// </summary>
		public static readonly Permission CAN_VIEW_INVENTORY = new Permission("CAN_VIEW_INVENTORY", "B_VI", true, null);

		public static readonly Permission CAN_EDIT_INVENTORY = new Permission("CAN_EDIT_INVENTORY", "B_CI", true, null);

		public static readonly Permission CAN_EDIT_INVENTORY_DATE_AND_STORE = new Permission("CAN_EDIT_INVENTORY_DATE_AND_STORE", "B_IDS", true, null);

		public static readonly Permission CAN_PROCESS_INVENTORY = new Permission("CAN_PROCESS_INVENTORY", "B_PI", true, null);

		/// <summary>
		/// From CAN_VIEW_STORE_REST to the end, every constant passes false for the responsible
		/// flag.
		/// </summary>
		public static readonly Permission CAN_VIEW_STORE_REST = new Permission("CAN_VIEW_STORE_REST", "B_VSR", false, null);

		public static readonly Permission CAN_VIEW_CASH_SESSIONS = new Permission("CAN_VIEW_CASH_SESSIONS", "B_VCS", false, null);

		public static readonly Permission CAN_ACCEPT_CASH_SESSIONS = new Permission("CAN_ACCEPT_CASH_SESSIONS", "B_ACS", false, null);

		public static readonly Permission CAN_IMPORT_MENU = new Permission("CAN_IMPORT_MENU", "B_IM", false, null);

		public static readonly Permission CAN_IMPORT_SALES = new Permission("CAN_IMPORT_SALES", "B_IS", false, null);

		/// <summary>
		/// CAN_EDIT_SCHEME uses B_ERS, while CAN_EDIT_RESERVES uses F_ERS. The codes differ only in
		/// their first letter.
		/// </summary>
		public static readonly Permission CAN_EDIT_SCHEME = new Permission("CAN_EDIT_SCHEME", "B_ERS", false, null);

		public static readonly Permission CAN_EDIT_CONFIGURATION = new Permission("CAN_EDIT_CONFIGURATION", "B_EC", false, null);

		public static readonly Permission CAN_EDIT_ASSEMBLY_CHART = new Permission("CAN_EDIT_ASSEMBLY_CHART", "B_EAC", false, null);

		/// <summary>
		/// Key without the CAN_ prefix; its resource key is PERMISSION_NAME_DB_ADMINISTRATOR.
		/// </summary>
		public static readonly Permission DB_ADMINISTRATOR = new Permission("DB_ADMINISTRATOR", "B_DB", false, null);

		/// <summary>
		/// User-report edit and view and purchases reports pass false. Their codes are B_EREPORT,
		/// B_VREPORT and B_PREPORT.
		/// </summary>
		public static readonly Permission CAN_EDIT_USER_REPORTS = new Permission("CAN_EDIT_USER_REPORTS", "B_EREPORT", false, null);

		public static readonly Permission CAN_VIEW_USER_REPORTS = new Permission("CAN_VIEW_USER_REPORTS", "B_VREPORT", false, null);

		public static readonly Permission CAN_VIEW_PURCHASES_REPORTS = new Permission("CAN_VIEW_PURCHASES_REPORTS", "B_PREPORT", false, null);

		/// <summary>
		/// External-order create and send use codes B_CEXORD and B_SEXORD.
		/// </summary>
		public static readonly Permission CAN_CREATE_EXTERNAL_ORDERS = new Permission("CAN_CREATE_EXTERNAL_ORDERS", "B_CEXORD", false, null);

		public static readonly Permission CAN_SEND_EXTERNAL_ORDERS = new Permission("CAN_SEND_EXTERNAL_ORDERS", "B_SEXORD", false, null);

		/// <summary>
		/// Third constant with a region, RegionalFeatureId.EGAIS, the same member used by
		/// CAN_UNSEAL_BOTTLE. Two permissions can therefore report the same region.
		/// </summary>
		public static readonly Permission CAN_EDIT_EGAIS_DOCUMENTS = new Permission("CAN_EDIT_EGAIS_DOCUMENTS", "B_EEGAIS", false, RegionalFeatureId.EGAIS);

		/// <summary>
		/// Fourth and last constant with a region, again EGAIS. Its code B_EGAIS_IWOP contains an
		/// inner underscore.
		/// </summary>
		public static readonly Permission CAN_CREATE_INVOICE_FROM_EGAIS_WITHOUT_PRODUCER = new Permission("CAN_CREATE_INVOICE_FROM_EGAIS_WITHOUT_PRODUCER", "B_EGAIS_IWOP", false, RegionalFeatureId.EGAIS);

		/// <summary>
		/// Starts a block of 26 constants whose codes begin with B_IC_, all false and null. In
		/// VALUES this block is set off by blank lines.
		/// </summary>
		public static readonly Permission IIKOCARD_CAN_USE_IIKOCARD = new Permission("IIKOCARD_CAN_USE_IIKOCARD", "B_IC_CUIC", false, null);

		public static readonly Permission IIKOCARD_CAN_ADD_CARDS = new Permission("IIKOCARD_CAN_ADD_CARDS", "B_IC_ADD", false, null);

		public static readonly Permission IIKOCARD_CAN_ADD_GROUP_OF_CARDS = new Permission("IIKOCARD_CAN_ADD_GROUP_OF_CARDS", "B_IC_ADG", false, null);

		public static readonly Permission IIKOCARD_CAN_ADD_GROUP_OF_CARDS_WITH_OPERATIONS_PROCESSING = new Permission("IIKOCARD_CAN_ADD_GROUP_OF_CARDS_WITH_OPERATIONS_PROCESSING", "B_IC_ADGOP", false, null);

		public static readonly Permission IIKOCARD_CAN_ACTIVATE_CARDS = new Permission("IIKOCARD_CAN_ACTIVATE_CARDS", "B_IC_ACT", false, null);

		public static readonly Permission IIKOCARD_CAN_DEACTIVATE_CARDS = new Permission("IIKOCARD_CAN_DEACTIVATE_CARDS", "B_IC_DEA", false, null);

		/// <summary>
		/// Blocking and unblocking cards are separate instances, B_IC_BL and B_IC_UBL, declared
		/// apart with the delete and undo-delete constants between them.
		/// </summary>
		public static readonly Permission IIKOCARD_CAN_BLOCK_CARDS = new Permission("IIKOCARD_CAN_BLOCK_CARDS", "B_IC_BL", false, null);

		public static readonly Permission IIKOCARD_CAN_DELETE_CARDS = new Permission("IIKOCARD_CAN_DELETE_CARDS", "B_IC_DELC", false, null);

		public static readonly Permission IIKOCARD_CAN_UNDO_CARDS_DELETION = new Permission("IIKOCARD_CAN_UNDO_CARDS_DELETION", "B_IC_UDELC", false, null);

		public static readonly Permission IIKOCARD_CAN_UNBLOCK_CARDS = new Permission("IIKOCARD_CAN_UNBLOCK_CARDS", "B_IC_UBL", false, null);

		public static readonly Permission IIKOCARD_CAN_REPLENISH = new Permission("IIKOCARD_CAN_REPLENISH", "B_IC_REP", false, null);

		public static readonly Permission IIKOCARD_CAN_SET_INITIAL_BALANCE = new Permission("IIKOCARD_CAN_SET_INITIAL_BALANCE", "B_IC_SIB", false, null);

		public static readonly Permission IIKOCARD_CAN_WRITEOFF = new Permission("IIKOCARD_CAN_WRITEOFF", "B_IC_WOF", false, null);

		public static readonly Permission IIKOCARD_CAN_TRANSFER_BETWEEN_ORGANIZATIONS = new Permission("IIKOCARD_CAN_TRANSFER_BETWEEN_ORGANIZATIONS", "B_IC_ORGT", false, null);

		public static readonly Permission IIKOCARD_CAN_IMPORT_FROM_FILE = new Permission("IIKOCARD_CAN_IMPORT_FROM_FILE", "B_IC_IMP", false, null);

		public static readonly Permission IIKOCARD_CAN_CANCEL_OPERATION = new Permission("IIKOCARD_CAN_CANCEL_OPERATION", "B_IC_CO", false, null);

		/// <summary>
		/// The report constants in this block have codes starting with B_IC_R, for example B_IC_RCD
		/// and B_IC_RORG.
		/// </summary>
		public static readonly Permission IIKOCARD_CAN_VIEW_CARDS_REPORT = new Permission("IIKOCARD_CAN_VIEW_CARDS_REPORT", "B_IC_RCD", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_ORGANIZATIONS_REPORT = new Permission("IIKOCARD_CAN_VIEW_ORGANIZATIONS_REPORT", "B_IC_RORG", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_OPERATIONS_REPORT = new Permission("IIKOCARD_CAN_VIEW_OPERATIONS_REPORT", "B_IC_ROPS", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_PAYMENTS_PER_CARD_REPORT = new Permission("IIKOCARD_CAN_VIEW_PAYMENTS_PER_CARD_REPORT", "B_IC_RPPC", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_TURNOVER_REPORT = new Permission("IIKOCARD_CAN_VIEW_TURNOVER_REPORT", "B_IC_RTOV", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_ORG_TURNOVER_REPORT = new Permission("IIKOCARD_CAN_VIEW_ORG_TURNOVER_REPORT", "B_IC_RORGTOV", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_CASH_FLOW_REPORT = new Permission("IIKOCARD_CAN_VIEW_CASH_FLOW_REPORT", "B_IC_RCSHFL", false, null);

		public static readonly Permission IIKOCARD_CAN_VIEW_CARD_USAGE_REPORT = new Permission("IIKOCARD_CAN_VIEW_CARD_USAGE_REPORT", "B_IC_RCU", false, null);

		public static readonly Permission IIKOCARD_CAN_ADMINISTRATE = new Permission("IIKOCARD_CAN_ADMINISTRATE", "B_IC_ADM", false, null);

		/// <summary>
		/// Last member of the B_IC_ block.
		/// </summary>
		public static readonly Permission IIKOCARD_CAN_VIEW_EVENTS_JOURNAL = new Permission("IIKOCARD_CAN_VIEW_EVENTS_JOURNAL", "B_IC_VEJ", false, null);

		/// <summary>
		/// Starts 18 constants whose codes begin with D_. Together with
		/// CAN_DEPOSIT_PAYMENT_BY_CARD_NUMBER, they are all the D_ codes in this class.
		/// </summary>
		public static readonly Permission DELIVERY_EDIT_STREET = new Permission("DELIVERY_EDIT_STREET", "D_EST", false, null);

		public static readonly Permission CAN_EDIT_DELIVERY = new Permission("CAN_EDIT_DELIVERY", "D_ED", false, null);

		public static readonly Permission CAN_APPROVE_DELIVERY = new Permission("CAN_APPROVE_DELIVERY", "D_MD", false, null);

		/// <summary>
		/// CAN_ASSIGN_COURIER_MYSELF and CAN_ASSIGN_COURIERS share a prefix but are separate Parse
		/// cases with codes D_ACMS and D_AC.
		/// </summary>
		public static readonly Permission CAN_ASSIGN_COURIER_MYSELF = new Permission("CAN_ASSIGN_COURIER_MYSELF", "D_ACMS", false, null);

		public static readonly Permission CAN_ASSIGN_COURIERS = new Permission("CAN_ASSIGN_COURIERS", "D_AC", false, null);

		/// <summary>
		/// Key starts with DELIVERY_ rather than CAN_. The resource key is
		/// PERMISSION_NAME_DELIVERY_CANCEL_DELIVERY_ORDER.
		/// </summary>
		public static readonly Permission DELIVERY_CANCEL_DELIVERY_ORDER = new Permission("DELIVERY_CANCEL_DELIVERY_ORDER", "D_CAD", false, null);

		public static readonly Permission CAN_CLOSE_DELIVERY = new Permission("CAN_CLOSE_DELIVERY", "D_CD", false, null);

		public static readonly Permission CAN_DELIVERY_COURIER = new Permission("CAN_DELIVERY_COURIER", "D_DCO", false, null);

		public static readonly Permission CAN_CONFIRM_DELIVERY = new Permission("CAN_CONFIRM_DELIVERY", "D_CND", false, null);

		public static readonly Permission CAN_DELETE_EXTERNAL_PAYMENTS = new Permission("CAN_DELETE_EXTERNAL_PAYMENTS", "D_DEP", false, null);

		public static readonly Permission CAN_BYPASS_DELIVERY_RESTRICTIONS = new Permission("CAN_BYPASS_DELIVERY_RESTRICTIONS", "D_BDR", false, null);

		public static readonly Permission CAN_SET_ACTUAL_DELIVERY_TIME = new Permission("CAN_SET_ACTUAL_DELIVERY_TIME", "D_SADT", false, null);

		/// <summary>
		/// Key DELIVERY_RATE with code D_RATE; both literals happen to share the word.
		/// </summary>
		public static readonly Permission DELIVERY_RATE = new Permission("DELIVERY_RATE", "D_RATE", false, null);

		public static readonly Permission CAN_CHANGE_OPERATOR = new Permission("CAN_CHANGE_OPERATOR", "D_CO", false, null);

		public static readonly Permission CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM = new Permission("CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM", "D_ACDMM", false, null);

		public static readonly Permission CAN_ACCESS_COURIER_LOCATION = new Permission("CAN_ACCESS_COURIER_LOCATION", "D_ACL", false, null);

		public static readonly Permission CAN_ADD_TO_HIGH_RISK = new Permission("CAN_ADD_TO_HIGH_RISK", "D_AHR", false, null);

		/// <summary>
		/// Last D_ code in the list.
		/// </summary>
		public static readonly Permission CAN_SEE_FULL_NUMBER = new Permission("CAN_SEE_FULL_NUMBER", "D_SFN", false, null);

		/// <summary>
		/// S_API, PS_ADM and S_TERM below use prefixes found nowhere else. All three pass false and
		/// null.
		/// </summary>
		public static readonly Permission CAN_ACCESS_API = new Permission("CAN_ACCESS_API", "S_API", false, null);

		public static readonly Permission PAYMENT_SYSTEM_ADMINISTRATION = new Permission("PAYMENT_SYSTEM_ADMINISTRATION", "PS_ADM", false, null);

		public static readonly Permission CAN_AUTH_TERMINALS = new Permission("CAN_AUTH_TERMINALS", "S_TERM", false, null);

		/// <summary>
		/// Three budget constants with codes B_BUD_VIEW, B_BUD_EDIT and B_BUD_SEDIT.
		/// </summary>
		public static readonly Permission CAN_VIEW_BUDGET = new Permission("CAN_VIEW_BUDGET", "B_BUD_VIEW", false, null);

		public static readonly Permission CAN_EDIT_BUDGET = new Permission("CAN_EDIT_BUDGET", "B_BUD_EDIT", false, null);

		public static readonly Permission CAN_EDIT_STATUS_BUDGET = new Permission("CAN_EDIT_STATUS_BUDGET", "B_BUD_SEDIT", false, null);

		/// <summary>
		/// Franchise nomenclature and menu use codes S_FRN_EDIT and S_FRN_MENU.
		/// </summary>
		public static readonly Permission CAN_EDIT_FRANCHISE_NOMENCLATURE = new Permission("CAN_EDIT_FRANCHISE_NOMENCLATURE", "S_FRN_EDIT", false, null);

		public static readonly Permission CAN_EDIT_FRANCHISE_MENU = new Permission("CAN_EDIT_FRANCHISE_MENU", "S_FRN_MENU", false, null);

		/// <summary>
		/// Import and export of bank transactions, codes B_BKI and B_BKE.
		/// </summary>
		public static readonly Permission CAN_IMPORT_BANK_TRANSACTIONS = new Permission("CAN_IMPORT_BANK_TRANSACTIONS", "B_BKI", false, null);

        /// <summary>
        /// Last declared constant; the disabled warning is restored right after it. A constant
        /// added here also needs a Parse case and a VALUES entry, or Parse throws for its key and
        /// VALUES leaves it out.
        /// </summary>
        public static readonly Permission CAN_EXPORT_BANK_TRANSACTIONS = new Permission("CAN_EXPORT_BANK_TRANSACTIONS", "B_BKE", false, null);
#pragma warning restore 1591

        /// <summary>
        /// Converts permission from string representation to enum value
        /// </summary>
        /// <param name="value">String representation of permission</param>
        /// <returns>Permission parsed and converted to enum value</returns>
        public static Permission Parse(string value) {
            // Ordinal, case-sensitive comparison of the whole input against each key. The case
            // labels mirror the field declarations one for one and in the same order. Only the key
            // is accepted: a code such as F_SC or a resource key such as
            // PERMISSION_NAME_CAN_PRINT_BILL falls through to default.
            switch( value ) {
                // Each case returns the shared static instance, not a new object. Parse of the
                // text CAN_SUBSTITUTE_CARD and the field CAN_SUBSTITUTE_CARD are the same
                // reference, so a reference comparison between them holds.
                case "CAN_SUBSTITUTE_CARD":
                    // Returning the field, not constructing, is what makes repeated Parse calls
                    // for one key yield identical objects.
                    return CAN_SUBSTITUTE_CARD;
                case "CAN_VIEW_FRONT_REPORTS":
                    return CAN_VIEW_FRONT_REPORTS;
                case "CAN_HAVE_ORDERS":
                    return CAN_HAVE_ORDERS;
                case "CAN_CHANGE_GUEST_COUNT":
                    return CAN_CHANGE_GUEST_COUNT;
                case "CAN_DELETE_PRINTED":
                    return CAN_DELETE_PRINTED;
                case "CAN_PRINT_AGAIN":
                    return CAN_PRINT_AGAIN;
                case "CAN_EDIT_TERMINAL_SETTINGS":
                    return CAN_EDIT_TERMINAL_SETTINGS;
                case "CAN_CLOSE_SESSION":
                    return CAN_CLOSE_SESSION;
                case "CAN_ACCESS_OTHERS_TABLES":
                    return CAN_ACCESS_OTHERS_TABLES;
                case "CAN_CHANGE_ORDER_WAITER":
                    return CAN_CHANGE_ORDER_WAITER;
                case "CAN_AUTHORIZE_EMERGENCY_CANCEL":
                    return CAN_AUTHORIZE_EMERGENCY_CANCEL;
                case "CAN_OPEN_SESSION_IN_EMERGENCY":
                    return CAN_OPEN_SESSION_IN_EMERGENCY;
                case "CAN_CLOSE_SESSION_IN_EMERGENCY":
                    return CAN_CLOSE_SESSION_IN_EMERGENCY;
                case "CAN_AUTH_PAYMENT":
                    return CAN_AUTH_PAYMENT;
                case "CAN_FISCALIZE_ORDER_BEFORE_PAYMENT":
                    return CAN_FISCALIZE_ORDER_BEFORE_PAYMENT;
                case "CAN_PRINT_BILL":
                    return CAN_PRINT_BILL;
                // CAN_PRINT_BILL_AGAIN is a separate label from CAN_PRINT_BILL above. A string
                // switch matches exactly, so neither label can capture the other's input.
                case "CAN_PRINT_BILL_AGAIN":
                    return CAN_PRINT_BILL_AGAIN;
                case "CAN_PRINT_OTHERS_TABLES_BILL":
                    return CAN_PRINT_OTHERS_TABLES_BILL;
                // In a C# string switch the order of these four discount labels does not affect
                // matching. CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL can never be caught by the
                // shorter label.
                case "CAN_INCREASE_AND_DISCOUNT":
                    return CAN_INCREASE_AND_DISCOUNT;
                case "CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL":
                    return CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL;
                case "CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD":
                    return CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD;
                case "CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER":
                    return CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER;
                case "CAN_BIND_GUEST_BY_CARD_NUMBER":
                    return CAN_BIND_GUEST_BY_CARD_NUMBER;
                case "CAN_OPEN_CAFE_SESSION":
                    return CAN_OPEN_CAFE_SESSION;
                case "CAN_CLOSE_ON_CREDIT":
                    return CAN_CLOSE_ON_CREDIT;
                case "CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH":
                    return CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH;
                case "CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD":
                    return CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD;
                case "CAN_CLOSE_ON_THE_HOUSE":
                    return CAN_CLOSE_ON_THE_HOUSE;
                case "CAN_CREATE_KITCHEN_ORDERS":
                    return CAN_CREATE_KITCHEN_ORDERS;
                case "CAN_VIEW_Z_REPORT":
                    return CAN_VIEW_Z_REPORT;
                case "CAN_VIEW_CLOSED_ORDERS":
                    return CAN_VIEW_CLOSED_ORDERS;
                case "CAN_VIEW_CLOSED_ORDERS_SUMS":
                    return CAN_VIEW_CLOSED_ORDERS_SUMS;
                case "CAN_VIEW_CLOSED_ORDERS_GUEST_INFO":
                    return CAN_VIEW_CLOSED_ORDERS_GUEST_INFO;
                case "CAN_STORN_CLOSED_ORDERS":
                    return CAN_STORN_CLOSED_ORDERS;
                case "CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF":
                    return CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF;
                case "CAN_FISCALIZE_BUY_RECEIPT":
                    return CAN_FISCALIZE_BUY_RECEIPT;
                case "CAN_DELETE_CLOSED_ORDERS":
                    return CAN_DELETE_CLOSED_ORDERS;
                // Labels are not trimmed or normalized. An input read from storage with a trailing
                // newline, such as CAN_REMOVE_PREPAY followed by a line break, reaches default and
                // throws.
                case "CAN_REMOVE_PREPAY":
                    return CAN_REMOVE_PREPAY;
                case "CAN_PROCESS_PREPAY":
                    return CAN_PROCESS_PREPAY;
                case "CAN_VIEW_AND_EDIT_PREPAY":
                    return CAN_VIEW_AND_EDIT_PREPAY;
                case "CAN_PROCESS_PENALTY":
                    return CAN_PROCESS_PENALTY;
                case "CAN_KICK_FROM_SESSION":
                    return CAN_KICK_FROM_SESSION;
                case "CAN_VIEW_OPENED_SESSIONS":
                    return CAN_VIEW_OPENED_SESSIONS;
                case "CAN_EDIT_MENU":
                    return CAN_EDIT_MENU;
                case "CAN_SELL_STOP_LIST":
                    return CAN_SELL_STOP_LIST;
                case "CAN_DELETE_NOT_PRINTED_ITEMS":
                    return CAN_DELETE_NOT_PRINTED_ITEMS;
                case "CAN_CHANGE_COMMENT_PRINTED":
                    return CAN_CHANGE_COMMENT_PRINTED;
                // Keys without the CAN_ prefix are matched the same way. DANGEROUS_OPS_BY_PIN must
                // be given in full.
                case "DANGEROUS_OPS_BY_PIN":
                    return DANGEROUS_OPS_BY_PIN;
                case "SHOW_ADMIN_PLUGINS":
                    return SHOW_ADMIN_PLUGINS;
                case "SHOW_PLUGINS_BUTTON":
                    return SHOW_PLUGINS_BUTTON;
                case "SHOW_USER_PLUGINS":
                    return SHOW_USER_PLUGINS;
                case "CAN_AUTH_PAY_IN_OUT":
                    return CAN_AUTH_PAY_IN_OUT;
                case "CAN_EDIT_TIMETABLE":
                    return CAN_EDIT_TIMETABLE;
                // The label text equals the field's key literal, so a value produced by _Value on
                // this instance parses back to it.
                case "CAN_OPEN_PESONAL_SESSION_BY_PIN":
                    return CAN_OPEN_PESONAL_SESSION_BY_PIN;
                case "CAN_RECALCULATE_AND_X_REPORT":
                    return CAN_RECALCULATE_AND_X_REPORT;
                case "CAN_EXECUTE_FISCAL_REGISTER_COMMANDS":
                    return CAN_EXECUTE_FISCAL_REGISTER_COMMANDS;
                case "CAN_VIEW_RESERVES_REPORTS":
                    return CAN_VIEW_RESERVES_REPORTS;
                case "CAN_OPEN_DRAWER":
                    return CAN_OPEN_DRAWER;
                case "CAN_VIEW_RESERVES":
                    return CAN_VIEW_RESERVES;
                case "CAN_EDIT_RESERVES":
                    return CAN_EDIT_RESERVES;
                case "CAN_ACCEPT_PETROL":
                    return CAN_ACCEPT_PETROL;
                case "CAN_PROCESS_MANUAL_PETROL_OPERATIONS":
                    return CAN_PROCESS_MANUAL_PETROL_OPERATIONS;
                case "CAN_EDIT_BARCODES":
                    return CAN_EDIT_BARCODES;
                case "CAN_RUN_OFFICE":
                    return CAN_RUN_OFFICE;
                case "CAN_SEE_WAITERS_AMOUNT":
                    return CAN_SEE_WAITERS_AMOUNT;
                case "CAN_MOVE_PRINTED":
                    return CAN_MOVE_PRINTED;
                case "OPEN_MULTIPLE_ORDERS_ON_TABLE":
                    return OPEN_MULTIPLE_ORDERS_ON_TABLE;
                case "CAN_CANCEL_BILL":
                    return CAN_CANCEL_BILL;
                case "CAN_MERGE_PRINTED":
                    return CAN_MERGE_PRINTED;
                case "CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS":
                    return CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS;
                case "CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS":
                    return CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS;
                case "CAN_SHUTDOWN_TERMINAL":
                    return CAN_SHUTDOWN_TERMINAL;
                case "CAN_CLOSE_APPLICATION":
                    return CAN_CLOSE_APPLICATION;
                case "AUTO_CLOSE_ORDERS_IN_CREDIT":
                    return AUTO_CLOSE_ORDERS_IN_CREDIT;
                case "EXCEED_CHECK_LIMIT":
                    return EXCEED_CHECK_LIMIT;
                // Returns the instance whose code is D_DOCN. Parse does not look at codes, so the
                // odd prefix has no effect here.
                case "CAN_DEPOSIT_PAYMENT_BY_CARD_NUMBER":
                    return CAN_DEPOSIT_PAYMENT_BY_CARD_NUMBER;
                case "CAN_APPROVE_POINTS_ACCURAL":
                    return CAN_APPROVE_POINTS_ACCURAL;
                case "CAN_VIEW_PERSONAL_SALARY_DATA":
                    return CAN_VIEW_PERSONAL_SALARY_DATA;
                case "CAN_SEE_WAITERS_DEBT":
                    return CAN_SEE_WAITERS_DEBT;
                case "CAN_CLOCK_OUT_WITH_DEBT":
                    return CAN_CLOCK_OUT_WITH_DEBT;
                case "CAN_PAY_AS_WAITER":
                    return CAN_PAY_AS_WAITER;
                case "CAN_VIEW_REGISTER_EXT_REPORT":
                    return CAN_VIEW_REGISTER_EXT_REPORT;
                case "CAN_IGNORE_PRICE_SCHEDULE":
                    return CAN_IGNORE_PRICE_SCHEDULE;
                case "CAN_CONFIRM_WORK_AS_UNSCHEDULED":
                    return CAN_CONFIRM_WORK_AS_UNSCHEDULED;
                case "CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT":
                    return CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT;
                case "CAN_CHANGE_WEIGHT":
                    return CAN_CHANGE_WEIGHT;
                // Parse does no regional check. It returns the instance carrying
                // RegionalFeatureId.EGAIS in any setting, and the region is left for callers to
                // inspect on the result.
                case "CAN_UNSEAL_BOTTLE":
                    return CAN_UNSEAL_BOTTLE;
                case "CAN_SETUP_HARDWARE":
                    return CAN_SETUP_HARDWARE;
	            // Indented differently from the surrounding cases but part of the same switch. Its
	            // position relative to its neighbours still follows the declaration order.
	            case "CAN_VIEW_KITCHEN_DISPLAY":
		            return CAN_VIEW_KITCHEN_DISPLAY;
	            case "CAN_EDIT_KITCHEN_SETTINGS":
		            return CAN_EDIT_KITCHEN_SETTINGS;
                case "CAN_EXIT_NO_PRINT":
                    return CAN_EXIT_NO_PRINT;
                // Start of the cases for the B_ codes. Parse treats them exactly like the F_ ones
                // because it never reads the code.
                case "CAN_ACCESS_FINANCES":
                    return CAN_ACCESS_FINANCES;
                case "CAN_VIEW_CHART_OF_ACCOUNTS":
                    return CAN_VIEW_CHART_OF_ACCOUNTS;
                case "CAN_EDIT_CHART_OF_ACCOUNTS":
                    return CAN_EDIT_CHART_OF_ACCOUNTS;
                case "CAN_VIEW_CASH_BOOK":
                    return CAN_VIEW_CASH_BOOK;
                case "CAN_EDIT_CASH_BOOK":
                    return CAN_EDIT_CASH_BOOK;
                case "CAN_VIEW_CASH_FLOW_REPORT":
                    return CAN_VIEW_CASH_FLOW_REPORT;
                case "CAN_VIEW_BALANCE_SHEET_REPORT":
                    return CAN_VIEW_BALANCE_SHEET_REPORT;
                case "CAN_VIEW_PANDL_REPORT":
                    return CAN_VIEW_PANDL_REPORT;
                case "CAN_VIEW_OLAP_TRANSACTIONS_REPORT":
                    return CAN_VIEW_OLAP_TRANSACTIONS_REPORT;
                case "CAN_EDIT_CASH_FLOW_ARTICLES":
                    return CAN_EDIT_CASH_FLOW_ARTICLES;
                case "CAN_CREATE_AND_EDIT_SERVICES":
                    return CAN_CREATE_AND_EDIT_SERVICES;
                case "CAN_VIEW_SERVICES":
                    return CAN_VIEW_SERVICES;
                case "CAN_CREATE_AND_EDIT_SERVICES_WITHOUT_PROCESSING":
                    return CAN_CREATE_AND_EDIT_SERVICES_WITHOUT_PROCESSING;
                case "CAN_PROCESS_SERVICES":
                    return CAN_PROCESS_SERVICES;
                case "CAN_WORK_WITH_SERVICE_FEE":
                    return CAN_WORK_WITH_SERVICE_FEE;
                case "CAN_ACCESS_INVENTORY":
                    return CAN_ACCESS_INVENTORY;
                // Returns an instance whose ResponsiblePermission is true. Parse makes no
                // distinction by that flag.
                case "CAN_EDIT_NOMENCLATURE":
                    return CAN_EDIT_NOMENCLATURE;
                case "CAN_VIEW_NOMENCLATURE":
                    return CAN_VIEW_NOMENCLATURE;
                case "CAN_CREATE_PRODUCT_CATEGORY":
                    return CAN_CREATE_PRODUCT_CATEGORY;
                case "CAN_WRITEOFF_TO_NEGATIVE_BALANCES":
                    return CAN_WRITEOFF_TO_NEGATIVE_BALANCES;
                case "CAN_INCOME_ON_NEGATIVE_BALANCES":
                    return CAN_INCOME_ON_NEGATIVE_BALANCES;
                // CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE resolves to the false-flagged instance
                // among true-flagged neighbours.
                case "CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE":
                    return CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE;
                case "CAN_VIEW_ALLTYPES_IN_DOCUMENT":
                    return CAN_VIEW_ALLTYPES_IN_DOCUMENT;
                case "CAN_CHANGE_PRICE_LISTS":
                    return CAN_CHANGE_PRICE_LISTS;
                case "CAN_ACCESS_WRITEOFF_CREATE":
                    return CAN_ACCESS_WRITEOFF_CREATE;
                case "CAN_ACCESS_WRITEOFF_VIEW":
                    return CAN_ACCESS_WRITEOFF_VIEW;
                case "CAN_ACCESS_WRITEOFF_REALIZATION":
                    return CAN_ACCESS_WRITEOFF_REALIZATION;
                case "CAN_ACCESS_TRANSFORMATION_CREATE":
                    return CAN_ACCESS_TRANSFORMATION_CREATE;
                case "CAN_ACCESS_TRANSFORMATION_VIEW":
                    return CAN_ACCESS_TRANSFORMATION_VIEW;
                case "CAN_ACCESS_TRANSFORMATION_REALIZATION":
                    return CAN_ACCESS_TRANSFORMATION_REALIZATION;
                case "CAN_ACCESS_PRODUCTION_CREATE":
                    return CAN_ACCESS_PRODUCTION_CREATE;
                case "CAN_ACCESS_PRODUCTION_VIEW":
                    return CAN_ACCESS_PRODUCTION_VIEW;
                case "CAN_ACCESS_PRODUCTION_REALIZATION":
                    return CAN_ACCESS_PRODUCTION_REALIZATION;
                case "CAN_ACCESS_SALES_CREATE":
                    return CAN_ACCESS_SALES_CREATE;
                case "CAN_ACCESS_SALES_VIEW":
                    return CAN_ACCESS_SALES_VIEW;
                case "CAN_ACCESS_SALES_REALIZATION":
                    return CAN_ACCESS_SALES_REALIZATION;
                case "CAN_ACCESS_INTERNAL_INVOICES_CREATE":
                    return CAN_ACCESS_INTERNAL_INVOICES_CREATE;
                case "CAN_ACCESS_INTERNAL_INVOICES_VIEW":
                    return CAN_ACCESS_INTERNAL_INVOICES_VIEW;
                case "CAN_ACCESS_INTERNAL_INVOICES_REALIZATION":
                    return CAN_ACCESS_INTERNAL_INVOICES_REALIZATION;
                case "CAN_CREATE_MULTIDEPARTMENT_INTERNAL_INVOICES":
                    return CAN_CREATE_MULTIDEPARTMENT_INTERNAL_INVOICES;
                // CAN_ACCESS_INVOICE_CREATE and CAN_ACCESS_INCOMING_RETURNED_INV_CREATE further
                // down differ in wording. An input has to spell INVOICE or INV exactly as the
                // chosen key does.
                case "CAN_ACCESS_INVOICE_CREATE":
                    return CAN_ACCESS_INVOICE_CREATE;
                case "CAN_ACCESS_INVOICE_VIEW":
                    return CAN_ACCESS_INVOICE_VIEW;
                case "CAN_ACCESS_INVOICE_REALIZATION":
                    return CAN_ACCESS_INVOICE_REALIZATION;
                case "CAN_ACCESS_INVOICE_PAYMENT":
                    return CAN_ACCESS_INVOICE_PAYMENT;
                case "CAN_ACCESS_RETURNEDINVOICE_CREATE":
                    return CAN_ACCESS_RETURNEDINVOICE_CREATE;
                case "CAN_ACCESS_RETURNEDINVOICE_VIEW":
                    return CAN_ACCESS_RETURNEDINVOICE_VIEW;
                case "CAN_ACCESS_RETURNEDINVOICE_REALIZATION":
                    return CAN_ACCESS_RETURNEDINVOICE_REALIZATION;
                case "CAN_EDIT_BACKDATE_DOCUMENTS":
                    return CAN_EDIT_BACKDATE_DOCUMENTS;
                case "CAN_EDIT_DOCUMENT_NUMBER":
                    return CAN_EDIT_DOCUMENT_NUMBER;
                case "CAN_EDIT_DOCUMENT_TIME":
                    return CAN_EDIT_DOCUMENT_TIME;
                case "CAN_WORK_WITH_CORRECTED_DOCUMENTS":
                    return CAN_WORK_WITH_CORRECTED_DOCUMENTS;
                case "CAN_ACCESS_DISASSEMBLES_CREATE":
                    return CAN_ACCESS_DISASSEMBLES_CREATE;
                case "CAN_ACCESS_DISASSEMBLES_VIEW":
                    return CAN_ACCESS_DISASSEMBLES_VIEW;
                case "CAN_ACCESS_DISASSEMBLES_REALIZATION":
                    return CAN_ACCESS_DISASSEMBLES_REALIZATION;
                case "CAN_ACCESS_PREPAREDREGISTER_CREATE":
                    return CAN_ACCESS_PREPAREDREGISTER_CREATE;
                case "CAN_ACCESS_PREPAREDREGISTER_VIEW":
                    return CAN_ACCESS_PREPAREDREGISTER_VIEW;
                case "CAN_ACCESS_PREPAREDREGISTER_REALIZATION":
                    return CAN_ACCESS_PREPAREDREGISTER_REALIZATION;
                case "CAN_EDIT_SHARED_OLAP_REPORTS":
                    return CAN_EDIT_SHARED_OLAP_REPORTS;
                case "CAN_ACCESS_INCOMING_RETURNED_INV_CREATE":
                    return CAN_ACCESS_INCOMING_RETURNED_INV_CREATE;
                case "CAN_ACCESS_INCOMING_RETURNED_INV_VIEW":
                    return CAN_ACCESS_INCOMING_RETURNED_INV_VIEW;
                case "CAN_ACCESS_INCOMING_RETURNED_INV_REALIZATION":
                    return CAN_ACCESS_INCOMING_RETURNED_INV_REALIZATION;
                case "CAN_VIEW_INDEPENDENT_PRICE_LIST":
                    return CAN_VIEW_INDEPENDENT_PRICE_LIST;
                // Returns the instance with RegionalFeatureId.MERCURY, the only one carrying that
                // member.
                case "CAN_ACCESS_MERCURY":
                    return CAN_ACCESS_MERCURY;
                case "CAN_EDIT_SCHEDULED_PAYMENTS_REQUEST":
                    return CAN_EDIT_SCHEDULED_PAYMENTS_REQUEST;
                case "CAN_VIEW_SCHEDULED_PAYMENTS_REQUEST":
                    return CAN_VIEW_SCHEDULED_PAYMENTS_REQUEST;
                case "CAN_EDIT_SCHEDULED_PAYMENTS":
                    return CAN_EDIT_SCHEDULED_PAYMENTS;
                case "CAN_VIEW_SCHEDULED_PAYMENTS":
                    return CAN_VIEW_SCHEDULED_PAYMENTS;
                case "CAN_VIEW_SCHEDULED_PAYMENTS_CHART":
                    return CAN_VIEW_SCHEDULED_PAYMENTS_CHART;
                case "CAN_EDIT_SCHEDULED_INCOMINGS":
                    return CAN_EDIT_SCHEDULED_INCOMINGS;
                case "CAN_VIEW_SCHEDULED_INCOMINGS":
                    return CAN_VIEW_SCHEDULED_INCOMINGS;
                case "CAN_ACCESS_PRODUCTIONORDER_CREATE":
                    return CAN_ACCESS_PRODUCTIONORDER_CREATE;
                case "CAN_ACCESS_PRODUCTIONORDER_VIEW":
                    return CAN_ACCESS_PRODUCTIONORDER_VIEW;
                case "CAN_ACCESS_PRODUCTIONORDER_REALIZATION":
                    return CAN_ACCESS_PRODUCTIONORDER_REALIZATION;
                case "CAN_EDIT_PROCESSED_PRODUCTIONORDER":
                    return CAN_EDIT_PROCESSED_PRODUCTIONORDER;
                case "CAN_VIEW_FUEL_ACCEPTANCE":
                    return CAN_VIEW_FUEL_ACCEPTANCE;
                case "CAN_CREATE_FUEL_ACCEPTANCE":
                    return CAN_CREATE_FUEL_ACCEPTANCE;
                case "CAN_MANUAL_EDIT_FUEL_ACCEPTANCE":
                    return CAN_MANUAL_EDIT_FUEL_ACCEPTANCE;
                case "CAN_VIEW_FUEL_GAGING":
                    return CAN_VIEW_FUEL_GAGING;
                case "CAN_CREATE_FUEL_GAGING":
                    return CAN_CREATE_FUEL_GAGING;
                case "CAN_CLOSE_PERIOD":
                    return CAN_CLOSE_PERIOD;
                case "CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD":
                    return CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD;
                // Returns the instance whose code starts with F_ although it sits among B_
                // entries. Again, only the key is compared.
                case "CAN_CREATE_DOCUMENTS_OUT_OF_INVENTORY_DAY":
                    return CAN_CREATE_DOCUMENTS_OUT_OF_INVENTORY_DAY;
                case "CAN_EDIT_PROCESSED_INCOMING_INVOICES":
                    return CAN_EDIT_PROCESSED_INCOMING_INVOICES;
                case "CAN_EDIT_PROCESSED_OUTGOING_INVOICES":
                    return CAN_EDIT_PROCESSED_OUTGOING_INVOICES;
                case "CAN_EDIT_PROCESSED_INTERNAL_INVOICES":
                    return CAN_EDIT_PROCESSED_INTERNAL_INVOICES;
                case "CAN_EDIT_PROCESSED_WRITEOFFS":
                    return CAN_EDIT_PROCESSED_WRITEOFFS;
                // CAN_ACCESS_PRODUCTION and the longer CAN_ACCESS_PRODUCTION_ labels are
                // independent cases, so exact spelling decides which instance comes back.
                case "CAN_ACCESS_PRODUCTION":
                    return CAN_ACCESS_PRODUCTION;
                case "CAN_ACCESS_PRODUCTION_ORDERS_FROM":
                    return CAN_ACCESS_PRODUCTION_ORDERS_FROM;
                case "CAN_ACCESS_PRODUCTION_ORDERS_TO":
                    return CAN_ACCESS_PRODUCTION_ORDERS_TO;
                case "CAN_ACCESS_PRODUCTION_BLANKS":
                    return CAN_ACCESS_PRODUCTION_BLANKS;
                case "CAN_ACCESS_CONSOLIDATED_ORDERS":
                    return CAN_ACCESS_CONSOLIDATED_ORDERS;
                case "CAN_ACCESS_OVERDUE_ORDERS":
                    return CAN_ACCESS_OVERDUE_ORDERS;
                case "CAN_SHIP_ORDERS":
                    return CAN_SHIP_ORDERS;
                case "CAN_READ_MENU_ORDERS":
                    return CAN_READ_MENU_ORDERS;
                case "CAN_ACCESS_MENU_ORDERS":
                    return CAN_ACCESS_MENU_ORDERS;
                case "CAN_PROCESS_MENU_ORDERS":
                    return CAN_PROCESS_MENU_ORDERS;
                case "CAN_VIEW_QUICK_MENU":
                    return CAN_VIEW_QUICK_MENU;
                case "CAN_FILL_INVENTORY_BY_REMAINS":
                    return CAN_FILL_INVENTORY_BY_REMAINS;
                case "CAN_ACCESS_PERSONNEL":
                    return CAN_ACCESS_PERSONNEL;
                case "CAN_ACCESS_GUEST":
                    return CAN_ACCESS_GUEST;
                case "CAN_EXPORT_GUESTS_LIST":
                    return CAN_EXPORT_GUESTS_LIST;
                case "CAN_ACCESS_SUPPLIER":
                    return CAN_ACCESS_SUPPLIER;
                case "CAN_READ_EMPLOYEES_PAYMENT":
                    return CAN_READ_EMPLOYEES_PAYMENT;
                case "CAN_EDIT_EMPLOYEES_PAYMENT":
                    return CAN_EDIT_EMPLOYEES_PAYMENT;
                case "CAN_EDIT_EMPLOYEES":
                    return CAN_EDIT_EMPLOYEES;
                case "CAN_VIEW_EMPLOYEES":
                    return CAN_VIEW_EMPLOYEES;
                case "CAN_ACCESS_USER_CARD_MAIN":
                    return CAN_ACCESS_USER_CARD_MAIN;
                case "CAN_ACCESS_USER_CARD_ADDITIONAL_INFORMATION":
                    return CAN_ACCESS_USER_CARD_ADDITIONAL_INFORMATION;
                case "CAN_ACCESS_USER_CARD_PASSPORT":
                    return CAN_ACCESS_USER_CARD_PASSPORT;
                case "CAN_ACCESS_USER_CARD_PHOTO":
                    return CAN_ACCESS_USER_CARD_PHOTO;
                case "CAN_ACCESS_USER_CARD_AVAILABILITY":
                    return CAN_ACCESS_USER_CARD_AVAILABILITY;
                case "CAN_ACCESS_USER_CARD_MEDICAL_ANALYSIS":
                    return CAN_ACCESS_USER_CARD_MEDICAL_ANALYSIS;
                case "CAN_ACCESS_USER_CARD_PRICE_CONTROL":
                    return CAN_ACCESS_USER_CARD_PRICE_CONTROL;
                case "CAN_ACCESS_USER_CARD_JUR_PERSON":
                    return CAN_ACCESS_USER_CARD_JUR_PERSON;
                // Responsible-flagged instance for CAN_VIEW_PERMISSIONS; the next case returns
                // CAN_EDIT_PERMISSIONS, also true.
                case "CAN_VIEW_PERMISSIONS":
                    return CAN_VIEW_PERMISSIONS;
                case "CAN_EDIT_PERMISSIONS":
                    return CAN_EDIT_PERMISSIONS;
                case "CAN_VIEW_ROLES":
                    return CAN_VIEW_ROLES;
                case "CAN_VIEW_SESSION_TYPES":
                    return CAN_VIEW_SESSION_TYPES;
                case "CAN_VIEW_ATTENDANCE_TYPES":
                    return CAN_VIEW_ATTENDANCE_TYPES;
                case "CAN_VIEW_PENALTIE_TYPES":
                    return CAN_VIEW_PENALTIE_TYPES;
                case "CAN_VIEW_BONUS_TYPES":
                    return CAN_VIEW_BONUS_TYPES;
                case "CAN_VIEW_EMPLOYEES_JOURNAL":
                    return CAN_VIEW_EMPLOYEES_JOURNAL;
                case "CAN_EDIT_EMPLOYEES_JOURNAL_IN_CLOSING_PERIOD":
                    return CAN_EDIT_EMPLOYEES_JOURNAL_IN_CLOSING_PERIOD;
                case "CAN_ACCESS_SCHEDULES":
                    return CAN_ACCESS_SCHEDULES;
                case "CAN_ACCESS_ATTENDANCES":
                    return CAN_ACCESS_ATTENDANCES;
                case "CAN_ACCESS_BONUSES_AND_PENALTIES":
                    return CAN_ACCESS_BONUSES_AND_PENALTIES;
                case "CAN_EDIT_EMPLOYEES_PAYROLL":
                    return CAN_EDIT_EMPLOYEES_PAYROLL;
                case "CAN_VIEW_EMPLOYEES_PAYROLL":
                    return CAN_VIEW_EMPLOYEES_PAYROLL;
                case "CAN_PAY_TO_EMPLOYEES":
                    return CAN_PAY_TO_EMPLOYEES;
                case "CAN_ACCESS_MEDICAL_ANALYSIS":
                    return CAN_ACCESS_MEDICAL_ANALYSIS;
                case "CAN_USE_DISCOUNT_SYSTEM":
                    return CAN_USE_DISCOUNT_SYSTEM;
                case "CAN_ACCESS_COUNTERAGENTS":
                    return CAN_ACCESS_COUNTERAGENTS;
                case "CAN_ACCESS_ADMINISTRATION":
                    return CAN_ACCESS_ADMINISTRATION;
                case "CAN_EDIT_ACCOUNTING_SETTINGS":
                    return CAN_EDIT_ACCOUNTING_SETTINGS;
                case "CAN_EDIT_ANNOUNCEMENTS":
                    return CAN_EDIT_ANNOUNCEMENTS;
                case "CAN_VIEW_CLOSE_PERIOD_SETTINGS":
                    return CAN_VIEW_CLOSE_PERIOD_SETTINGS;
                case "CAN_ACCESS_SYNCHRO_MONITOR":
                    return CAN_ACCESS_SYNCHRO_MONITOR;
                case "CAN_ACCESS_EXCHANGE":
                    return CAN_ACCESS_EXCHANGE;
                case "CAN_IMPORT_FROM_RMS":
                    return CAN_IMPORT_FROM_RMS;
                case "CAN_ACCESS_REPORTS":
                    return CAN_ACCESS_REPORTS;
                // CAN_ACCESS_SALES resolves here, while CAN_ACCESS_SALES_CREATE, _VIEW,
                // _REALIZATION and CAN_ACCESS_SALES_REPORTS each have their own label.
                case "CAN_ACCESS_SALES":
                    return CAN_ACCESS_SALES;
                case "CAN_ACCESS_TO_CASH_OPERATIONS":
                    return CAN_ACCESS_TO_CASH_OPERATIONS;
                case "CAN_ACCESS_TO_PAY_IN_OUT":
                    return CAN_ACCESS_TO_PAY_IN_OUT;
                case "CAN_ACCESS_TO_PAYMENT_TYPES":
                    return CAN_ACCESS_TO_PAYMENT_TYPES;
                case "CAN_VIEW_DELETIONS_REASONS":
                    return CAN_VIEW_DELETIONS_REASONS;
                case "CAN_EDIT_AGGREGATOR_COMMISSION_TYPE":
                    return CAN_EDIT_AGGREGATOR_COMMISSION_TYPE;
                case "CAN_EDIT_TIPS_TYPE":
                    return CAN_EDIT_TIPS_TYPE;
                case "CAN_VIEW_TRANSACTIONS_JOURNAL":
                    return CAN_VIEW_TRANSACTIONS_JOURNAL;
                case "CAN_LAUNCH_FRONT_OFFICE":
                    return CAN_LAUNCH_FRONT_OFFICE;
                case "CAN_LAUNCH_BRARATRO_DJ":
                    return CAN_LAUNCH_BRARATRO_DJ;
                case "CAN_ACCESS_SALES_REPORTS":
                    return CAN_ACCESS_SALES_REPORTS;
                case "CAN_VIEW_INVENTORY":
                    return CAN_VIEW_INVENTORY;
                case "CAN_EDIT_INVENTORY":
                    return CAN_EDIT_INVENTORY;
                case "CAN_EDIT_INVENTORY_DATE_AND_STORE":
                    return CAN_EDIT_INVENTORY_DATE_AND_STORE;
                case "CAN_PROCESS_INVENTORY":
                    return CAN_PROCESS_INVENTORY;
                case "CAN_VIEW_STORE_REST":
                    return CAN_VIEW_STORE_REST;
                case "CAN_VIEW_CASH_SESSIONS":
                    return CAN_VIEW_CASH_SESSIONS;
                case "CAN_ACCEPT_CASH_SESSIONS":
                    return CAN_ACCEPT_CASH_SESSIONS;
                case "CAN_IMPORT_MENU":
                    return CAN_IMPORT_MENU;
                case "CAN_IMPORT_SALES":
                    return CAN_IMPORT_SALES;
                case "CAN_EDIT_SCHEME":
                    return CAN_EDIT_SCHEME;
                case "CAN_EDIT_CONFIGURATION":
                    return CAN_EDIT_CONFIGURATION;
                case "CAN_EDIT_ASSEMBLY_CHART":
                    return CAN_EDIT_ASSEMBLY_CHART;
                // Key without the CAN_ prefix, matched exactly like the rest.
                case "DB_ADMINISTRATOR":
                    return DB_ADMINISTRATOR;
                case "CAN_EDIT_USER_REPORTS":
                    return CAN_EDIT_USER_REPORTS;
                case "CAN_VIEW_USER_REPORTS":
                    return CAN_VIEW_USER_REPORTS;
                case "CAN_VIEW_PURCHASES_REPORTS":
                    return CAN_VIEW_PURCHASES_REPORTS;
                case "CAN_CREATE_EXTERNAL_ORDERS":
                    return CAN_CREATE_EXTERNAL_ORDERS;
                case "CAN_SEND_EXTERNAL_ORDERS":
                    return CAN_SEND_EXTERNAL_ORDERS;
                // Returns the third constant with a region; the case after it returns the fourth.
                case "CAN_EDIT_EGAIS_DOCUMENTS":
                    return CAN_EDIT_EGAIS_DOCUMENTS;
                case "CAN_CREATE_INVOICE_FROM_EGAIS_WITHOUT_PRODUCER":
                    return CAN_CREATE_INVOICE_FROM_EGAIS_WITHOUT_PRODUCER;
                // Start of the cases for the B_IC_ block, in the same order as its declarations
                // and its VALUES entries.
                case "IIKOCARD_CAN_USE_IIKOCARD":
                    return IIKOCARD_CAN_USE_IIKOCARD;
                case "IIKOCARD_CAN_ADD_CARDS":
                    return IIKOCARD_CAN_ADD_CARDS;
                case "IIKOCARD_CAN_ADD_GROUP_OF_CARDS":
                    return IIKOCARD_CAN_ADD_GROUP_OF_CARDS;
                case "IIKOCARD_CAN_ADD_GROUP_OF_CARDS_WITH_OPERATIONS_PROCESSING":
                    return IIKOCARD_CAN_ADD_GROUP_OF_CARDS_WITH_OPERATIONS_PROCESSING;
                case "IIKOCARD_CAN_ACTIVATE_CARDS":
                    return IIKOCARD_CAN_ACTIVATE_CARDS;
                case "IIKOCARD_CAN_DEACTIVATE_CARDS":
                    return IIKOCARD_CAN_DEACTIVATE_CARDS;
                case "IIKOCARD_CAN_BLOCK_CARDS":
                    return IIKOCARD_CAN_BLOCK_CARDS;
                case "IIKOCARD_CAN_DELETE_CARDS":
                    return IIKOCARD_CAN_DELETE_CARDS;
                case "IIKOCARD_CAN_UNDO_CARDS_DELETION":
                    return IIKOCARD_CAN_UNDO_CARDS_DELETION;
                case "IIKOCARD_CAN_UNBLOCK_CARDS":
                    return IIKOCARD_CAN_UNBLOCK_CARDS;
                case "IIKOCARD_CAN_REPLENISH":
                    return IIKOCARD_CAN_REPLENISH;
                case "IIKOCARD_CAN_SET_INITIAL_BALANCE":
                    return IIKOCARD_CAN_SET_INITIAL_BALANCE;
                case "IIKOCARD_CAN_WRITEOFF":
                    return IIKOCARD_CAN_WRITEOFF;
                case "IIKOCARD_CAN_TRANSFER_BETWEEN_ORGANIZATIONS":
                    return IIKOCARD_CAN_TRANSFER_BETWEEN_ORGANIZATIONS;
                case "IIKOCARD_CAN_IMPORT_FROM_FILE":
                    return IIKOCARD_CAN_IMPORT_FROM_FILE;
                case "IIKOCARD_CAN_CANCEL_OPERATION":
                    return IIKOCARD_CAN_CANCEL_OPERATION;
                case "IIKOCARD_CAN_VIEW_CARDS_REPORT":
                    return IIKOCARD_CAN_VIEW_CARDS_REPORT;
                case "IIKOCARD_CAN_VIEW_ORGANIZATIONS_REPORT":
                    return IIKOCARD_CAN_VIEW_ORGANIZATIONS_REPORT;
                case "IIKOCARD_CAN_VIEW_OPERATIONS_REPORT":
                    return IIKOCARD_CAN_VIEW_OPERATIONS_REPORT;
                case "IIKOCARD_CAN_VIEW_PAYMENTS_PER_CARD_REPORT":
                    return IIKOCARD_CAN_VIEW_PAYMENTS_PER_CARD_REPORT;
                case "IIKOCARD_CAN_VIEW_TURNOVER_REPORT":
                    return IIKOCARD_CAN_VIEW_TURNOVER_REPORT;
                case "IIKOCARD_CAN_VIEW_ORG_TURNOVER_REPORT":
                    return IIKOCARD_CAN_VIEW_ORG_TURNOVER_REPORT;
                case "IIKOCARD_CAN_VIEW_CASH_FLOW_REPORT":
                    return IIKOCARD_CAN_VIEW_CASH_FLOW_REPORT;
                case "IIKOCARD_CAN_VIEW_CARD_USAGE_REPORT":
                    return IIKOCARD_CAN_VIEW_CARD_USAGE_REPORT;
                case "IIKOCARD_CAN_ADMINISTRATE":
                    return IIKOCARD_CAN_ADMINISTRATE;
                case "IIKOCARD_CAN_VIEW_EVENTS_JOURNAL":
                    return IIKOCARD_CAN_VIEW_EVENTS_JOURNAL;
                // Start of the cases for the D_ codes. The first label, DELIVERY_EDIT_STREET,
                // lacks the CAN_ prefix.
                case "DELIVERY_EDIT_STREET":
                    return DELIVERY_EDIT_STREET;
                case "CAN_EDIT_DELIVERY":
                    return CAN_EDIT_DELIVERY;
                case "CAN_APPROVE_DELIVERY":
                    return CAN_APPROVE_DELIVERY;
                case "CAN_ASSIGN_COURIER_MYSELF":
                    return CAN_ASSIGN_COURIER_MYSELF;
                case "CAN_ASSIGN_COURIERS":
                    return CAN_ASSIGN_COURIERS;
                case "DELIVERY_CANCEL_DELIVERY_ORDER":
                    return DELIVERY_CANCEL_DELIVERY_ORDER;
                case "CAN_CLOSE_DELIVERY":
                    return CAN_CLOSE_DELIVERY;
                case "CAN_DELIVERY_COURIER":
                    return CAN_DELIVERY_COURIER;
                case "CAN_CONFIRM_DELIVERY":
                    return CAN_CONFIRM_DELIVERY;
                case "CAN_DELETE_EXTERNAL_PAYMENTS":
                    return CAN_DELETE_EXTERNAL_PAYMENTS;
                case "CAN_BYPASS_DELIVERY_RESTRICTIONS":
                    return CAN_BYPASS_DELIVERY_RESTRICTIONS;
                case "CAN_SET_ACTUAL_DELIVERY_TIME":
                    return CAN_SET_ACTUAL_DELIVERY_TIME;
                case "DELIVERY_RATE":
                    return DELIVERY_RATE;
                case "CAN_CHANGE_OPERATOR":
                    return CAN_CHANGE_OPERATOR;
                case "CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM":
                    return CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM;
                case "CAN_ACCESS_COURIER_LOCATION":
                    return CAN_ACCESS_COURIER_LOCATION;
                case "CAN_ADD_TO_HIGH_RISK":
                    return CAN_ADD_TO_HIGH_RISK;
                case "CAN_SEE_FULL_NUMBER":
                    return CAN_SEE_FULL_NUMBER;
                // S_API, PS_ADM and S_TERM instances resolve by their keys CAN_ACCESS_API,
                // PAYMENT_SYSTEM_ADMINISTRATION and CAN_AUTH_TERMINALS.
                case "CAN_ACCESS_API":
                    return CAN_ACCESS_API;
                case "PAYMENT_SYSTEM_ADMINISTRATION":
                    return PAYMENT_SYSTEM_ADMINISTRATION;
                case "CAN_AUTH_TERMINALS":
                    return CAN_AUTH_TERMINALS;
                case "CAN_VIEW_BUDGET":
                    return CAN_VIEW_BUDGET;
                case "CAN_EDIT_BUDGET":
                    return CAN_EDIT_BUDGET;
                case "CAN_EDIT_STATUS_BUDGET":
                    return CAN_EDIT_STATUS_BUDGET;
                case "CAN_EDIT_FRANCHISE_NOMENCLATURE":
                    return CAN_EDIT_FRANCHISE_NOMENCLATURE;
                case "CAN_EDIT_FRANCHISE_MENU":
                    return CAN_EDIT_FRANCHISE_MENU;
                case "CAN_IMPORT_BANK_TRANSACTIONS":
                    return CAN_IMPORT_BANK_TRANSACTIONS;
                // Last case, matching the last declared constant. A key added after it must get
                // its own label here, or Parse rejects it.
                case "CAN_EXPORT_BANK_TRANSACTIONS":
                    return CAN_EXPORT_BANK_TRANSACTIONS;
                // Reached for every other string: the empty string, different casing, surrounding
                // spaces, a code such as F_SC, and null, since a null string matches no case
                // label. Nothing is logged and no default instance is returned.
                default:
                    // The message is the fixed text followed directly by the input with no space,
                    // for example Undefined enum constant:CAN_PRINT_BILLS. For null input it ends
                    // at the colon. Only the message is set, so ParamName stays null.
                    throw new ArgumentException( "Undefined enum constant:" + value );
            }
        }

        /// <summary>
        /// Returns a typed array of all permissions of current enum
        /// </summary>
        public static Permission[] VALUES {
            // Each read builds and returns a new array. Callers may sort or overwrite it without
            // affecting later reads, but the elements are the shared instances. A loop that reads
            // VALUES on every iteration allocates a fresh 316-element array each time.
            get {
                // Lists the 316 constants in declaration order. Blank lines separate them after
                // the EGAIS invoice constant, after the B_IC_ block, after CAN_AUTH_TERMINALS and
                // after CAN_EDIT_FRANCHISE_MENU. A constant with a field and a Parse case but no
                // entry here would parse yet be missing from any enumeration built on VALUES.
                return new Permission[] {
                    CAN_SUBSTITUTE_CARD,
                    CAN_VIEW_FRONT_REPORTS,
                    CAN_HAVE_ORDERS,
                    CAN_CHANGE_GUEST_COUNT,
                    CAN_DELETE_PRINTED,
                    CAN_PRINT_AGAIN,
                    CAN_EDIT_TERMINAL_SETTINGS,
                    CAN_CLOSE_SESSION,
                    CAN_ACCESS_OTHERS_TABLES,
                    CAN_CHANGE_ORDER_WAITER,
                    CAN_AUTHORIZE_EMERGENCY_CANCEL,
                    CAN_OPEN_SESSION_IN_EMERGENCY,
                    CAN_CLOSE_SESSION_IN_EMERGENCY,
                    CAN_AUTH_PAYMENT,
                    CAN_FISCALIZE_ORDER_BEFORE_PAYMENT,
                    CAN_PRINT_BILL,
                    CAN_PRINT_BILL_AGAIN,
                    CAN_PRINT_OTHERS_TABLES_BILL,
                    CAN_INCREASE_AND_DISCOUNT,
                    CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL,
                    CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,
                    CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER,
                    CAN_BIND_GUEST_BY_CARD_NUMBER,
                    CAN_OPEN_CAFE_SESSION,
                    CAN_CLOSE_ON_CREDIT,
                    CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH,
                    CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD,
                    CAN_CLOSE_ON_THE_HOUSE,
                    CAN_CREATE_KITCHEN_ORDERS,
                    CAN_VIEW_Z_REPORT,
                    CAN_VIEW_CLOSED_ORDERS,
                    CAN_VIEW_CLOSED_ORDERS_SUMS,
                    CAN_VIEW_CLOSED_ORDERS_GUEST_INFO,
                    CAN_STORN_CLOSED_ORDERS,
                    CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF,
                    CAN_FISCALIZE_BUY_RECEIPT,
                    CAN_DELETE_CLOSED_ORDERS,
                    CAN_REMOVE_PREPAY,
                    CAN_PROCESS_PREPAY,
                    CAN_VIEW_AND_EDIT_PREPAY,
                    CAN_PROCESS_PENALTY,
                    CAN_KICK_FROM_SESSION,
                    CAN_VIEW_OPENED_SESSIONS,
                    CAN_EDIT_MENU,
                    CAN_SELL_STOP_LIST,
                    CAN_DELETE_NOT_PRINTED_ITEMS,
                    CAN_CHANGE_COMMENT_PRINTED,
                    DANGEROUS_OPS_BY_PIN,
                    SHOW_ADMIN_PLUGINS,
                    SHOW_PLUGINS_BUTTON,
                    SHOW_USER_PLUGINS,
                    CAN_AUTH_PAY_IN_OUT,
                    CAN_EDIT_TIMETABLE,
                    CAN_OPEN_PESONAL_SESSION_BY_PIN,
                    CAN_RECALCULATE_AND_X_REPORT,
                    CAN_EXECUTE_FISCAL_REGISTER_COMMANDS,
                    CAN_VIEW_RESERVES_REPORTS,
                    CAN_OPEN_DRAWER,
                    CAN_VIEW_RESERVES,
                    CAN_EDIT_RESERVES,
                    CAN_ACCEPT_PETROL,
                    CAN_PROCESS_MANUAL_PETROL_OPERATIONS,
                    CAN_EDIT_BARCODES,
                    CAN_RUN_OFFICE,
                    CAN_SEE_WAITERS_AMOUNT,
                    CAN_MOVE_PRINTED,
                    OPEN_MULTIPLE_ORDERS_ON_TABLE,
                    CAN_CANCEL_BILL,
                    CAN_MERGE_PRINTED,
                    CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
                    CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS,
                    CAN_SHUTDOWN_TERMINAL,
                    CAN_CLOSE_APPLICATION,
                    AUTO_CLOSE_ORDERS_IN_CREDIT,
                    EXCEED_CHECK_LIMIT,
                    CAN_DEPOSIT_PAYMENT_BY_CARD_NUMBER,
                    CAN_APPROVE_POINTS_ACCURAL,
                    CAN_VIEW_PERSONAL_SALARY_DATA,
                    CAN_SEE_WAITERS_DEBT,
                    CAN_CLOCK_OUT_WITH_DEBT,
                    CAN_PAY_AS_WAITER,
                    CAN_VIEW_REGISTER_EXT_REPORT,
                    CAN_IGNORE_PRICE_SCHEDULE,
                    CAN_CONFIRM_WORK_AS_UNSCHEDULED,
                    CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT,
                    CAN_CHANGE_WEIGHT,
                    CAN_UNSEAL_BOTTLE,
                    CAN_SETUP_HARDWARE,
                    CAN_VIEW_KITCHEN_DISPLAY,
                    CAN_EDIT_KITCHEN_SETTINGS,
                    CAN_EXIT_NO_PRINT,
                    CAN_ACCESS_FINANCES,
                    CAN_VIEW_CHART_OF_ACCOUNTS,
                    CAN_EDIT_CHART_OF_ACCOUNTS,
                    CAN_VIEW_CASH_BOOK,
                    CAN_EDIT_CASH_BOOK,
                    CAN_VIEW_CASH_FLOW_REPORT,
                    CAN_VIEW_BALANCE_SHEET_REPORT,
                    CAN_VIEW_PANDL_REPORT,
                    CAN_VIEW_OLAP_TRANSACTIONS_REPORT,
                    CAN_EDIT_CASH_FLOW_ARTICLES,
                    CAN_CREATE_AND_EDIT_SERVICES,
                    CAN_VIEW_SERVICES,
                    CAN_CREATE_AND_EDIT_SERVICES_WITHOUT_PROCESSING,
                    CAN_PROCESS_SERVICES,
                    CAN_WORK_WITH_SERVICE_FEE,
                    CAN_ACCESS_INVENTORY,
                    CAN_EDIT_NOMENCLATURE,
                    CAN_VIEW_NOMENCLATURE,
                    CAN_CREATE_PRODUCT_CATEGORY,
                    CAN_WRITEOFF_TO_NEGATIVE_BALANCES,
                    CAN_INCOME_ON_NEGATIVE_BALANCES,
                    CAN_TRANSACT_INVOICE_WITH_DEVIATED_PRICE,
                    CAN_VIEW_ALLTYPES_IN_DOCUMENT,
                    CAN_CHANGE_PRICE_LISTS,
                    CAN_ACCESS_WRITEOFF_CREATE,
                    CAN_ACCESS_WRITEOFF_VIEW,
                    CAN_ACCESS_WRITEOFF_REALIZATION,
                    CAN_ACCESS_TRANSFORMATION_CREATE,
                    CAN_ACCESS_TRANSFORMATION_VIEW,
                    CAN_ACCESS_TRANSFORMATION_REALIZATION,
                    CAN_ACCESS_PRODUCTION_CREATE,
                    CAN_ACCESS_PRODUCTION_VIEW,
                    CAN_ACCESS_PRODUCTION_REALIZATION,
                    CAN_ACCESS_SALES_CREATE,
                    CAN_ACCESS_SALES_VIEW,
                    CAN_ACCESS_SALES_REALIZATION,
                    CAN_ACCESS_INTERNAL_INVOICES_CREATE,
                    CAN_ACCESS_INTERNAL_INVOICES_VIEW,
                    CAN_ACCESS_INTERNAL_INVOICES_REALIZATION,
                    CAN_CREATE_MULTIDEPARTMENT_INTERNAL_INVOICES,
                    CAN_ACCESS_INVOICE_CREATE,
                    CAN_ACCESS_INVOICE_VIEW,
                    CAN_ACCESS_INVOICE_REALIZATION,
                    CAN_ACCESS_INVOICE_PAYMENT,
                    CAN_ACCESS_RETURNEDINVOICE_CREATE,
                    CAN_ACCESS_RETURNEDINVOICE_VIEW,
                    CAN_ACCESS_RETURNEDINVOICE_REALIZATION,
                    CAN_EDIT_BACKDATE_DOCUMENTS,
                    CAN_EDIT_DOCUMENT_NUMBER,
                    CAN_EDIT_DOCUMENT_TIME,
                    CAN_WORK_WITH_CORRECTED_DOCUMENTS,
                    CAN_ACCESS_DISASSEMBLES_CREATE,
                    CAN_ACCESS_DISASSEMBLES_VIEW,
                    CAN_ACCESS_DISASSEMBLES_REALIZATION,
                    CAN_ACCESS_PREPAREDREGISTER_CREATE,
                    CAN_ACCESS_PREPAREDREGISTER_VIEW,
                    CAN_ACCESS_PREPAREDREGISTER_REALIZATION,
                    CAN_EDIT_SHARED_OLAP_REPORTS,
                    CAN_ACCESS_INCOMING_RETURNED_INV_CREATE,
                    CAN_ACCESS_INCOMING_RETURNED_INV_VIEW,
                    CAN_ACCESS_INCOMING_RETURNED_INV_REALIZATION,
                    CAN_VIEW_INDEPENDENT_PRICE_LIST,
                    CAN_ACCESS_MERCURY,
                    CAN_EDIT_SCHEDULED_PAYMENTS_REQUEST,
                    CAN_VIEW_SCHEDULED_PAYMENTS_REQUEST,
                    CAN_EDIT_SCHEDULED_PAYMENTS,
                    CAN_VIEW_SCHEDULED_PAYMENTS,
                    CAN_VIEW_SCHEDULED_PAYMENTS_CHART,
                    CAN_EDIT_SCHEDULED_INCOMINGS,
                    CAN_VIEW_SCHEDULED_INCOMINGS,
                    CAN_ACCESS_PRODUCTIONORDER_CREATE,
                    CAN_ACCESS_PRODUCTIONORDER_VIEW,
                    CAN_ACCESS_PRODUCTIONORDER_REALIZATION,
                    CAN_EDIT_PROCESSED_PRODUCTIONORDER,
                    CAN_VIEW_FUEL_ACCEPTANCE,
                    CAN_CREATE_FUEL_ACCEPTANCE,
                    CAN_MANUAL_EDIT_FUEL_ACCEPTANCE,
                    CAN_VIEW_FUEL_GAGING,
                    CAN_CREATE_FUEL_GAGING,
                    CAN_CLOSE_PERIOD,
                    CAN_CHANGE_DOCUMENTS_IN_CLOSING_PERIOD,
                    CAN_CREATE_DOCUMENTS_OUT_OF_INVENTORY_DAY,
                    CAN_EDIT_PROCESSED_INCOMING_INVOICES,
                    CAN_EDIT_PROCESSED_OUTGOING_INVOICES,
                    CAN_EDIT_PROCESSED_INTERNAL_INVOICES,
                    CAN_EDIT_PROCESSED_WRITEOFFS,
                    CAN_ACCESS_PRODUCTION,
                    CAN_ACCESS_PRODUCTION_ORDERS_FROM,
                    CAN_ACCESS_PRODUCTION_ORDERS_TO,
                    CAN_ACCESS_PRODUCTION_BLANKS,
                    CAN_ACCESS_CONSOLIDATED_ORDERS,
                    CAN_ACCESS_OVERDUE_ORDERS,
                    CAN_SHIP_ORDERS,
                    CAN_READ_MENU_ORDERS,
                    CAN_ACCESS_MENU_ORDERS,
                    CAN_PROCESS_MENU_ORDERS,
                    CAN_VIEW_QUICK_MENU,
                    CAN_FILL_INVENTORY_BY_REMAINS,
                    CAN_ACCESS_PERSONNEL,
                    CAN_ACCESS_GUEST,
                    CAN_EXPORT_GUESTS_LIST,
                    CAN_ACCESS_SUPPLIER,
                    CAN_READ_EMPLOYEES_PAYMENT,
                    CAN_EDIT_EMPLOYEES_PAYMENT,
                    CAN_EDIT_EMPLOYEES,
                    CAN_VIEW_EMPLOYEES,
                    CAN_ACCESS_USER_CARD_MAIN,
                    CAN_ACCESS_USER_CARD_ADDITIONAL_INFORMATION,
                    CAN_ACCESS_USER_CARD_PASSPORT,
                    CAN_ACCESS_USER_CARD_PHOTO,
                    CAN_ACCESS_USER_CARD_AVAILABILITY,
                    CAN_ACCESS_USER_CARD_MEDICAL_ANALYSIS,
                    CAN_ACCESS_USER_CARD_PRICE_CONTROL,
                    CAN_ACCESS_USER_CARD_JUR_PERSON,
                    CAN_VIEW_PERMISSIONS,
                    CAN_EDIT_PERMISSIONS,
                    CAN_VIEW_ROLES,
                    CAN_VIEW_SESSION_TYPES,
                    CAN_VIEW_ATTENDANCE_TYPES,
                    CAN_VIEW_PENALTIE_TYPES,
                    CAN_VIEW_BONUS_TYPES,
                    CAN_VIEW_EMPLOYEES_JOURNAL,
                    CAN_EDIT_EMPLOYEES_JOURNAL_IN_CLOSING_PERIOD,
                    CAN_ACCESS_SCHEDULES,
                    CAN_ACCESS_ATTENDANCES,
                    CAN_ACCESS_BONUSES_AND_PENALTIES,
                    CAN_EDIT_EMPLOYEES_PAYROLL,
                    CAN_VIEW_EMPLOYEES_PAYROLL,
                    CAN_PAY_TO_EMPLOYEES,
                    CAN_ACCESS_MEDICAL_ANALYSIS,
                    CAN_USE_DISCOUNT_SYSTEM,
                    CAN_ACCESS_COUNTERAGENTS,
                    CAN_ACCESS_ADMINISTRATION,
                    CAN_EDIT_ACCOUNTING_SETTINGS,
                    CAN_EDIT_ANNOUNCEMENTS,
                    CAN_VIEW_CLOSE_PERIOD_SETTINGS,
                    CAN_ACCESS_SYNCHRO_MONITOR,
                    CAN_ACCESS_EXCHANGE,
                    CAN_IMPORT_FROM_RMS,
                    CAN_ACCESS_REPORTS,
                    CAN_ACCESS_SALES,
                    CAN_ACCESS_TO_CASH_OPERATIONS,
                    CAN_ACCESS_TO_PAY_IN_OUT,
                    CAN_ACCESS_TO_PAYMENT_TYPES,
                    CAN_VIEW_DELETIONS_REASONS,
                    CAN_EDIT_AGGREGATOR_COMMISSION_TYPE,
                    CAN_EDIT_TIPS_TYPE,
                    CAN_VIEW_TRANSACTIONS_JOURNAL,
                    CAN_LAUNCH_FRONT_OFFICE,
                    CAN_LAUNCH_BRARATRO_DJ,
                    CAN_ACCESS_SALES_REPORTS,
                    CAN_VIEW_INVENTORY,
                    CAN_EDIT_INVENTORY,
                    CAN_EDIT_INVENTORY_DATE_AND_STORE,
                    CAN_PROCESS_INVENTORY,
                    CAN_VIEW_STORE_REST,
                    CAN_VIEW_CASH_SESSIONS,
                    CAN_ACCEPT_CASH_SESSIONS,
                    CAN_IMPORT_MENU,
                    CAN_IMPORT_SALES,
                    CAN_EDIT_SCHEME,
                    CAN_EDIT_CONFIGURATION,
                    CAN_EDIT_ASSEMBLY_CHART,
                    DB_ADMINISTRATOR,
                    CAN_EDIT_USER_REPORTS,
                    CAN_VIEW_USER_REPORTS,
                    CAN_VIEW_PURCHASES_REPORTS,
                    CAN_CREATE_EXTERNAL_ORDERS,
                    CAN_SEND_EXTERNAL_ORDERS,
                    CAN_EDIT_EGAIS_DOCUMENTS,
                    CAN_CREATE_INVOICE_FROM_EGAIS_WITHOUT_PRODUCER,

                    IIKOCARD_CAN_USE_IIKOCARD,
                    IIKOCARD_CAN_ADD_CARDS,
                    IIKOCARD_CAN_ADD_GROUP_OF_CARDS,
                    IIKOCARD_CAN_ADD_GROUP_OF_CARDS_WITH_OPERATIONS_PROCESSING,
                    IIKOCARD_CAN_ACTIVATE_CARDS,
                    IIKOCARD_CAN_DEACTIVATE_CARDS,
                    IIKOCARD_CAN_BLOCK_CARDS,
                    IIKOCARD_CAN_DELETE_CARDS,
                    IIKOCARD_CAN_UNDO_CARDS_DELETION,
                    IIKOCARD_CAN_UNBLOCK_CARDS,
                    IIKOCARD_CAN_REPLENISH,
                    IIKOCARD_CAN_SET_INITIAL_BALANCE,
                    IIKOCARD_CAN_WRITEOFF,
                    IIKOCARD_CAN_TRANSFER_BETWEEN_ORGANIZATIONS,
                    IIKOCARD_CAN_IMPORT_FROM_FILE,
                    IIKOCARD_CAN_CANCEL_OPERATION,
                    IIKOCARD_CAN_VIEW_CARDS_REPORT,
                    IIKOCARD_CAN_VIEW_ORGANIZATIONS_REPORT,
                    IIKOCARD_CAN_VIEW_OPERATIONS_REPORT,
                    IIKOCARD_CAN_VIEW_PAYMENTS_PER_CARD_REPORT,
                    IIKOCARD_CAN_VIEW_TURNOVER_REPORT,
                    IIKOCARD_CAN_VIEW_ORG_TURNOVER_REPORT,
                    IIKOCARD_CAN_VIEW_CASH_FLOW_REPORT,
                    IIKOCARD_CAN_VIEW_CARD_USAGE_REPORT,
                    IIKOCARD_CAN_ADMINISTRATE,
                    IIKOCARD_CAN_VIEW_EVENTS_JOURNAL,

                    DELIVERY_EDIT_STREET,
                    CAN_EDIT_DELIVERY,
                    CAN_APPROVE_DELIVERY,
                    CAN_ASSIGN_COURIER_MYSELF,
                    CAN_ASSIGN_COURIERS,
                    DELIVERY_CANCEL_DELIVERY_ORDER,
                    CAN_CLOSE_DELIVERY,
                    CAN_DELIVERY_COURIER,
                    CAN_CONFIRM_DELIVERY,
                    CAN_DELETE_EXTERNAL_PAYMENTS,
                    CAN_BYPASS_DELIVERY_RESTRICTIONS,
                    CAN_SET_ACTUAL_DELIVERY_TIME,
                    DELIVERY_RATE,
                    CAN_CHANGE_OPERATOR,
                    CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM,
                    CAN_ACCESS_COURIER_LOCATION,
                    CAN_ADD_TO_HIGH_RISK,
                    CAN_SEE_FULL_NUMBER,
                    CAN_ACCESS_API,
                    PAYMENT_SYSTEM_ADMINISTRATION,
                    CAN_AUTH_TERMINALS,

                    CAN_VIEW_BUDGET,
                    CAN_EDIT_BUDGET,
                    CAN_EDIT_STATUS_BUDGET,
                    CAN_EDIT_FRANCHISE_NOMENCLATURE,
                    CAN_EDIT_FRANCHISE_MENU,

                    CAN_IMPORT_BANK_TRANSACTIONS,
                    CAN_EXPORT_BANK_TRANSACTIONS };
            }
        }

        /// <summary>
        /// Returns a string value of the current enum item
        /// </summary>
        public string _Value {
            // Returns the key stored by the constructor, which for every constant equals its field
            // name. This is the form Parse accepts, so storing it and parsing it later yields the
            // same instance.
            get {
                // No copy or transformation is made; the returned string is the key literal
                // itself.
                return __value;
            }
        }
        /// <inheritdoc />
        public override string NameResId {
            // Returns the key computed in the constructor, for example
            // PERMISSION_NAME_CAN_VIEW_Z_REPORT. This override supplies the base class with a
            // per-instance value and does no lookup itself.
            get {
                // Because the key was built once in the constructor, each read costs no string
                // concatenation.
                return __nameResId;
            }
        }

        /// <summary>
        /// Exposes the short code from the constructor's second argument, such as F_SC or B_IC_ADM.
        /// No member here turns a code back into a Permission.
        /// </summary>
        public string Code {
            // Returns the stored code unchanged, with its case and underscores intact.
            get {
                return code;
            }
        }
        /// <summary>
        /// Responsible permission
        /// </summary>
        public bool ResponsiblePermission {
            // Returns the constructor's third argument unchanged. It is true only for constants
            // whose code starts with B_, and never for those with F_, D_, S_ or PS_ codes.
            get {
                // Read-only; the flag is fixed per instance at type initialization.
                return responsiblePermission;
            }
        }

        /// <summary>
        /// Indicates the region for which access to the feature controlled by this permission is restricted
        /// </summary>
        public RegionalFeatureId RegionalFeatureId {
            // Returns the stored region, which is null for all but four constants. A null check
            // must come before any member access on the result, for example before comparing it
            // with RegionalFeatureId.EGAIS through an instance method.
            get { return regionalFeatureId; }
        }
    }
}
