/*
 * Enum-like class of report sources. Each source is a shared static instance that pairs a value
 * string with a ReportCategory, a ReportType and a ReportRequirements, all fixed at construction.
 * The private constructor keeps the static fields as the only instances. Parse maps a stored value
 * string back to its instance. VALUES returns every constant in declaration order. The name
 * resource id is derived from the value string. Sources with the same category can differ in
 * requirements, so code that needs both must read both properties.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "ReportSource" )]
	[EnumClass]
	public class ReportSource : LocalizableName<ReportSource>
	{
		/// <summary>
		/// These three fields are never reassigned after construction and are null only for
		/// CUSTOM_TEMPLATE_REPORT.
		/// </summary>
		private readonly ReportCategory category;
		private readonly ReportType type;
		private readonly ReportRequirements requirements;
		/// <summary>
		/// The only source built with null category, type and requirements, so the Category, Type
		/// and Requirements getters return null for it.
		/// </summary>
		public readonly static ReportSource CUSTOM_TEMPLATE_REPORT =
			new ReportSource( "CUSTOM_TEMPLATE_REPORT", null, null, null );

		/// <summary>
		/// The only source whose type is ReportType.X_REPORT; every other source except
		/// CUSTOM_TEMPLATE_REPORT and CAFE_SESSION_FULL_REPORT uses ReportType.REGULAR.
		/// </summary>
		public readonly static ReportSource X_REPORT =
			new ReportSource( "X_REPORT", ReportCategory.CASH_REGISTER, ReportType.X_REPORT,
				ReportRequirements.REQUIRES_EVENTS );

		/// <summary>
		/// The RESCUE sources all need REQUIRES_SERVER, except ORDERS_SUMMARY_REPORT, which needs
		/// REQUIRES_ORDERS.
		/// </summary>
		public readonly static ReportSource SALES_BY_TYPE_WITH_TAX_SERVER_REPORT =
			new ReportSource( "SALES_BY_TYPE_WITH_TAX_SERVER_REPORT", ReportCategory.RESCUE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		public readonly static ReportSource SERVER_HOURLY_REPORT =
			new ReportSource( "SERVER_HOURLY_REPORT", ReportCategory.RESCUE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		public readonly static ReportSource SALES_BY_WAITER_SERVER_REPORT =
			new ReportSource( "SALES_BY_WAITER_SERVER_REPORT", ReportCategory.RESCUE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		public readonly static ReportSource ORDERS_SUMMARY_REPORT =
			new ReportSource( "ORDERS_SUMMARY_REPORT", ReportCategory.RESCUE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_ORDERS );

		public readonly static ReportSource SALES_BY_PAYMENT_TYPE_SERVER_REPORT =
			new ReportSource( "SALES_BY_PAYMENT_TYPE_SERVER_REPORT", ReportCategory.RESCUE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		/// <summary>
		/// The three DISH_SALE sources all need REQUIRES_SERVER.
		/// </summary>
		public readonly static ReportSource DISH_EXPENSE_SERVER_REPORT =
			new ReportSource( "DISH_EXPENSE_SERVER_REPORT", ReportCategory.DISH_SALE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		public readonly static ReportSource SERVER_SALES_REPORT =
			new ReportSource( "SERVER_SALES_REPORT", ReportCategory.DISH_SALE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		public readonly static ReportSource SERVER_WRITEOFF_REPORT =
			new ReportSource( "SERVER_WRITEOFF_REPORT", ReportCategory.DISH_SALE, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		/// <summary>
		/// The SPECIAL sources mix requirements: most need REQUIRES_EVENTS,
		/// EMPLOYEES_ATTENDANCES_REPORT needs REQUIRES_SERVER, and SESSION_DISCOUNT_REPORT,
		/// PROBLEM_OPERATIONS_REPORT and EGAIS_PRODUCT_UNSEAL_REPORT need REQUIRES_ORDERS.
		/// </summary>
		public readonly static ReportSource SUMMARY_REPORT =
			new ReportSource( "SUMMARY_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource EMPLOYEES_NUTRITION_REPORT =
			new ReportSource( "EMPLOYEES_NUTRITION_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource ORDER_GAP_REPORT =
			new ReportSource( "ORDER_GAP_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource SESSION_WRITEOFF_REPORT =
			new ReportSource( "SESSION_WRITEOFF_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource EMPLOYEES_ATTENDANCES_REPORT =
			new ReportSource( "EMPLOYEES_ATTENDANCES_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_SERVER );

		public readonly static ReportSource SESSION_DISCOUNT_REPORT =
			new ReportSource( "SESSION_DISCOUNT_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_ORDERS );

		public readonly static ReportSource PROBLEM_OPERATIONS_REPORT =
			new ReportSource( "PROBLEM_OPERATIONS_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_ORDERS );

		public readonly static ReportSource EMPLOYEE_DEBTS_REPORT =
			new ReportSource( "EMPLOYEE_DEBTS_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource EGAIS_PRODUCT_UNSEAL_REPORT =
			new ReportSource( "EGAIS_PRODUCT_UNSEAL_REPORT", ReportCategory.SPECIAL, ReportType.REGULAR,
				ReportRequirements.REQUIRES_ORDERS );

		/// <summary>
		/// The CASH_REGISTER sources from here on need REQUIRES_EVENTS, except DELIVERY_REPORT and
		/// DELIVERY_DISHES_REPORT, which need REQUIRES_ORDERS.
		/// </summary>
		public readonly static ReportSource SALES_BY_TYPE_WITH_TAX_SESSION_REPORT =
			new ReportSource( "SALES_BY_TYPE_WITH_TAX_SESSION_REPORT", ReportCategory.CASH_REGISTER,
				ReportType.REGULAR, ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource SESSION_HOURLY_REPORT =
			new ReportSource( "SESSION_HOURLY_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource SESSION_SALES_REPORT =
			new ReportSource( "SESSION_SALES_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource DISH_EXPENSE_SESSION_REPORT =
			new ReportSource( "DISH_EXPENSE_SESSION_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		/// <summary>
		/// The only source whose type is ReportType.CAFE_SESSION_FULL_REPORT.
		/// </summary>
		public readonly static ReportSource CAFE_SESSION_FULL_REPORT =
			new ReportSource( "CAFE_SESSION_FULL_REPORT", ReportCategory.CASH_REGISTER,
				ReportType.CAFE_SESSION_FULL_REPORT, ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource CAFE_SESSION_SALES_REGISTER_REPORT =
			new ReportSource( "CAFE_SESSION_SALES_REGISTER_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource SALES_BY_PAYMENT_TYPE_SESSION_REPORT =
			new ReportSource( "SALES_BY_PAYMENT_TYPE_SESSION_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource CAFE_SESSION_SUMMARY_REPORT =
			new ReportSource( "CAFE_SESSION_SUMMARY_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource CHEQUE_TAPE_REPORT =
			new ReportSource( "CHEQUE_TAPE_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource DELIVERY_REPORT =
			new ReportSource( "DELIVERY_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_ORDERS );

		public readonly static ReportSource CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT =
			new ReportSource( "CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT", ReportCategory.CASH_REGISTER,
				ReportType.REGULAR, ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource PAY_IN_OUT_REPORT =
			new ReportSource( "PAY_IN_OUT_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource DELIVERY_DISHES_REPORT =
			new ReportSource( "DELIVERY_DISHES_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_ORDERS );

		public readonly static ReportSource DONATIONS_REPORT =
			new ReportSource( "DONATIONS_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		/// <summary>
		/// The three WELDELIX sources all need REQUIRES_EVENTS.
		/// </summary>
		public readonly static ReportSource WELDELIX_OPERATIONS_REPORT =
			new ReportSource( "WELDELIX_OPERATIONS_REPORT", ReportCategory.WELDELIX, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource WELDELIX_SUMMARY_REPORT =
			new ReportSource( "WELDELIX_SUMMARY_REPORT", ReportCategory.WELDELIX, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

		public readonly static ReportSource WELDELIX_VERIFY_REPORT =
			new ReportSource( "WELDELIX_VERIFY_REPORT", ReportCategory.WELDELIX, ReportType.REGULAR,
				ReportRequirements.REQUIRES_EVENTS );

        /// <summary>
        /// Declared last, so it is also the last case in Parse and the last entry in VALUES; a new
        /// source has to be added in all three places.
        /// </summary>
        public readonly static ReportSource CAFE_SESSION_CLOSING_SUMMARY_REPORT =
            new ReportSource( "CAFE_SESSION_CLOSING_SUMMARY_REPORT", ReportCategory.CASH_REGISTER, ReportType.REGULAR, ReportRequirements.REQUIRES_EVENTS );

        private readonly string __value;
		private readonly string __nameResId;
		/// <summary>
		/// Stores its arguments as given; null is accepted for the three references, as
		/// CUSTOM_TEMPLATE_REPORT shows.
		/// </summary>
		private ReportSource( string __value, ReportCategory category, ReportType type, ReportRequirements requirements )
		{
			this.__value = __value;
			// For X_REPORT this gives "REPORTSOURCE_NAME_X_REPORT".
			this.__nameResId = "REPORTSOURCE_NAME_" + __value;
			this.category = category;
			this.type = type;
			this.requirements = requirements;

		}
		public string _Value
		{
			get
			{
				return __value;
			}
		}
		public override string NameResId
		{
			get
			{
				return __nameResId;
			}
		}
		public ReportCategory Category
		{
			get
			{
				return category;
			}
		}
		public ReportType Type
		{
			get
			{
				return type;
			}
		}
		public ReportRequirements Requirements
		{
			get
			{
				return requirements;
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on the value string. Every constant declared above has a
		/// case, and the result is the shared instance, not a copy.
		/// </summary>
		public static ReportSource Parse( string value )
		{
			switch( value )
			{
				case "CUSTOM_TEMPLATE_REPORT":
					return CUSTOM_TEMPLATE_REPORT;
				case "X_REPORT":
					return X_REPORT;
				case "SALES_BY_TYPE_WITH_TAX_SERVER_REPORT":
					return SALES_BY_TYPE_WITH_TAX_SERVER_REPORT;
				case "SERVER_HOURLY_REPORT":
					return SERVER_HOURLY_REPORT;
				case "SALES_BY_WAITER_SERVER_REPORT":
					return SALES_BY_WAITER_SERVER_REPORT;
				case "ORDERS_SUMMARY_REPORT":
					return ORDERS_SUMMARY_REPORT;
				case "SALES_BY_PAYMENT_TYPE_SERVER_REPORT":
					return SALES_BY_PAYMENT_TYPE_SERVER_REPORT;
				case "DISH_EXPENSE_SERVER_REPORT":
					return DISH_EXPENSE_SERVER_REPORT;
				case "SERVER_SALES_REPORT":
					return SERVER_SALES_REPORT;
				case "SERVER_WRITEOFF_REPORT":
					return SERVER_WRITEOFF_REPORT;
				case "SUMMARY_REPORT":
					return SUMMARY_REPORT;
				case "EMPLOYEES_NUTRITION_REPORT":
					return EMPLOYEES_NUTRITION_REPORT;
				case "ORDER_GAP_REPORT":
					return ORDER_GAP_REPORT;
				case "SESSION_WRITEOFF_REPORT":
					return SESSION_WRITEOFF_REPORT;
				case "EMPLOYEES_ATTENDANCES_REPORT":
					return EMPLOYEES_ATTENDANCES_REPORT;
				case "SESSION_DISCOUNT_REPORT":
					return SESSION_DISCOUNT_REPORT;
				case "PROBLEM_OPERATIONS_REPORT":
					return PROBLEM_OPERATIONS_REPORT;
				case "EMPLOYEE_DEBTS_REPORT":
					return EMPLOYEE_DEBTS_REPORT;
				case "EGAIS_PRODUCT_UNSEAL_REPORT":
					return EGAIS_PRODUCT_UNSEAL_REPORT;
				case "SALES_BY_TYPE_WITH_TAX_SESSION_REPORT":
					return SALES_BY_TYPE_WITH_TAX_SESSION_REPORT;
				case "SESSION_HOURLY_REPORT":
					return SESSION_HOURLY_REPORT;
				case "SESSION_SALES_REPORT":
					return SESSION_SALES_REPORT;
				case "DISH_EXPENSE_SESSION_REPORT":
					return DISH_EXPENSE_SESSION_REPORT;
				case "CAFE_SESSION_FULL_REPORT":
					return CAFE_SESSION_FULL_REPORT;
				case "CAFE_SESSION_SALES_REGISTER_REPORT":
					return CAFE_SESSION_SALES_REGISTER_REPORT;
				case "SALES_BY_PAYMENT_TYPE_SESSION_REPORT":
					return SALES_BY_PAYMENT_TYPE_SESSION_REPORT;
				case "CAFE_SESSION_SUMMARY_REPORT":
					return CAFE_SESSION_SUMMARY_REPORT;
				case "CHEQUE_TAPE_REPORT":
					return CHEQUE_TAPE_REPORT;
				case "DELIVERY_REPORT":
					return DELIVERY_REPORT;
				case "CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT":
					return CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT;
				case "PAY_IN_OUT_REPORT":
					return PAY_IN_OUT_REPORT;
				case "DELIVERY_DISHES_REPORT":
					return DELIVERY_DISHES_REPORT;
				case "DONATIONS_REPORT":
					return DONATIONS_REPORT;
				case "WELDELIX_OPERATIONS_REPORT":
					return WELDELIX_OPERATIONS_REPORT;
				case "WELDELIX_SUMMARY_REPORT":
					return WELDELIX_SUMMARY_REPORT;
				case "WELDELIX_VERIFY_REPORT":
					return WELDELIX_VERIFY_REPORT;
                case "CAFE_SESSION_CLOSING_SUMMARY_REPORT":
                    return CAFE_SESSION_CLOSING_SUMMARY_REPORT;
                // Null, empty or unknown strings land here and throw ArgumentException, with the
                // rejected value in the message.
                default:
					throw new ArgumentException( "Undefined enum constant:" + value );
			}

		}

		/// <summary>
		/// A fresh array is built on every read, in declaration order, so changing it does not
		/// touch the constants or other callers.
		/// </summary>
		public static ReportSource[] VALUES
		{
			get
			{
				return new[]{CUSTOM_TEMPLATE_REPORT, X_REPORT, SALES_BY_TYPE_WITH_TAX_SERVER_REPORT, SERVER_HOURLY_REPORT, SALES_BY_WAITER_SERVER_REPORT, ORDERS_SUMMARY_REPORT, SALES_BY_PAYMENT_TYPE_SERVER_REPORT, DISH_EXPENSE_SERVER_REPORT, SERVER_SALES_REPORT, SERVER_WRITEOFF_REPORT, SUMMARY_REPORT, EMPLOYEES_NUTRITION_REPORT, ORDER_GAP_REPORT, SESSION_WRITEOFF_REPORT, EMPLOYEES_ATTENDANCES_REPORT, SESSION_DISCOUNT_REPORT, PROBLEM_OPERATIONS_REPORT, EMPLOYEE_DEBTS_REPORT, EGAIS_PRODUCT_UNSEAL_REPORT, SALES_BY_TYPE_WITH_TAX_SESSION_REPORT, SESSION_HOURLY_REPORT, SESSION_SALES_REPORT, DISH_EXPENSE_SESSION_REPORT, CAFE_SESSION_FULL_REPORT, CAFE_SESSION_SALES_REGISTER_REPORT, SALES_BY_PAYMENT_TYPE_SESSION_REPORT, CAFE_SESSION_SUMMARY_REPORT, CHEQUE_TAPE_REPORT, DELIVERY_REPORT, CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT, PAY_IN_OUT_REPORT, DELIVERY_DISHES_REPORT, DONATIONS_REPORT, WELDELIX_OPERATIONS_REPORT, WELDELIX_SUMMARY_REPORT, WELDELIX_VERIFY_REPORT, CAFE_SESSION_CLOSING_SUMMARY_REPORT};
			}

		}

	}

}
