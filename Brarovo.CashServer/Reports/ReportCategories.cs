/*
 * Localized category names that reports return from Category; each is read from the resources
 * once, when the class is first initialized.
 */
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Reports
{
	public static class ReportCategories
	{
		public static readonly string Revenue = ReportLocalResources.RevenueCategoryName;
		public static readonly string DishExpense = ReportLocalResources.DishExpenseCategoryName;
		public static readonly string Special = ReportLocalResources.SpecialCategoryName;
		public static readonly string CashRegister = ReportLocalResources.CashRegisterCategoryName;
	}
}
