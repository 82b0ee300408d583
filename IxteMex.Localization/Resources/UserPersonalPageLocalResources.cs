namespace IxteMex.Localization.Resources
{
    public class UserPersonalPageLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("UserPersonalPageLocalResources.resx", "IxteMex.Localization.Resources.UserPersonalPageLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AddictionsSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("AddictionsSumLabel");
            }
        }
        public static string AveragePersonalSalesPerHourLabel
        {
            get
            {
                return Localizer.GetStringFromResources("AveragePersonalSalesPerHourLabel");
            }
        }
        public static string BonusSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("BonusSumLabel");
            }
        }
        public static string ByCategories
        {
            get
            {
                return Localizer.GetStringFromResources("ByCategories");
            }
        }
        public static string ByGroups
        {
            get
            {
                return Localizer.GetStringFromResources("ByGroups");
            }
        }
        public static string ByProducts
        {
            get
            {
                return Localizer.GetStringFromResources("ByProducts");
            }
        }
        public static string CashSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("CashSumLabel");
            }
        }
        public static string ChangingRoleTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChangingRoleTitle");
            }
        }
        public static string ChooseRoleTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseRoleTitle");
            }
        }
        public static string ChoosingRoleTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChoosingRoleTitle");
            }
        }
        public static string ConfirmIgnoreDebt
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDebt");
            }
        }
        public static string ConfirmIgnoreDebtAnotherUser
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDebtAnotherUser");
            }
        }
        public static string ConfirmIgnoreDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveries");
            }
        }
        public static string ConfirmIgnoreDeliveriesAnotherUser_1
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveriesAnotherUser_1");
            }
        }
        public static string ConfirmIgnoreDeliveriesAnotherUser_2to4
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveriesAnotherUser_2to4");
            }
        }
        public static string ConfirmIgnoreDeliveriesAnotherUser_5to0
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveriesAnotherUser_5to0");
            }
        }
        public static string ConfirmIgnoreDeliveries_1
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveries_1");
            }
        }
        public static string ConfirmIgnoreDeliveries_2to4
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveries_2to4");
            }
        }
        public static string ConfirmIgnoreDeliveries_5to0
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreDeliveries_5to0");
            }
        }
        public static string ConfirmIgnoreLinkUserWithCashDrawer
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreLinkUserWithCashDrawer");
            }
        }
        public static string ConfirmIgnoreOpenedOrdersAnotherUser_1
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOpenedOrdersAnotherUser_1");
            }
        }
        public static string ConfirmIgnoreOpenedOrdersAnotherUser_2to4
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOpenedOrdersAnotherUser_2to4");
            }
        }
        public static string ConfirmIgnoreOpenedOrdersAnotherUser_5to0
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOpenedOrdersAnotherUser_5to0");
            }
        }
        public static string ConfirmIgnoreOpenedOrders_1
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOpenedOrders_1");
            }
        }
        public static string ConfirmIgnoreOpenedOrders_2to4
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOpenedOrders_2to4");
            }
        }
        public static string ConfirmIgnoreOpenedOrders_5to0
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOpenedOrders_5to0");
            }
        }
        public static string ConfirmIgnoreOrders
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreOrders");
            }
        }
        public static string ConfirmIgnoreSurplus
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreSurplus");
            }
        }
        public static string ConfirmIgnoreSurplusAnotherUser
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmIgnoreSurplusAnotherUser");
            }
        }
        public static string DeductionsSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("DeductionsSumLabel");
            }
        }
        public static string FormulaFormat
        {
            get
            {
                return Localizer.GetStringFromResources("FormulaFormat");
            }
        }
        public static string HourlyPaySumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("HourlyPaySumLabel");
            }
        }
        public static string IncentiveSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("IncentiveSumLabel");
            }
        }
        public static string NameWithSessionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NameWithSessionFormat");
            }
        }
        public static string NoRolesAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("NoRolesAvailable");
            }
        }
        public static string OnlyCurrentRoleAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("OnlyCurrentRoleAvailable");
            }
        }
        public static string PenaltySumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("PenaltySumLabel");
            }
        }
        public static string PerHourFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PerHourFormat");
            }
        }
        public static string PersonalSalesSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSalesSumLabel");
            }
        }
        public static string PersonalSessionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionTitle");
            }
        }
        public static string PersonalTotalSumLabel
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalTotalSumLabel");
            }
        }
        public static string RoleAlreadyUsed
        {
            get
            {
                return Localizer.GetStringFromResources("RoleAlreadyUsed");
            }
        }
        public static string RoleChanged
        {
            get
            {
                return Localizer.GetStringFromResources("RoleChanged");
            }
        }
        public static string SessionCloseDeleteOrdersFastFoodQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("SessionCloseDeleteOrdersFastFoodQuestion");
            }
        }
        public static string SessionCloseDeleteOrdersFastFoodQuestionPlural
        {
            get
            {
                return Localizer.GetStringFromResources("SessionCloseDeleteOrdersFastFoodQuestionPlural");
            }
        }
        public static string SessionCloseDeleteOrdersFastFoodQuestionTwoTreeFour
        {
            get
            {
                return Localizer.GetStringFromResources("SessionCloseDeleteOrdersFastFoodQuestionTwoTreeFour");
            }
        }
        public static string SessionCloseGoToOrderFastFoodQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("SessionCloseGoToOrderFastFoodQuestion");
            }
        }
        public static string SessionCloseGoToOrderFastFoodQuestionPlural
        {
            get
            {
                return Localizer.GetStringFromResources("SessionCloseGoToOrderFastFoodQuestionPlural");
            }
        }
        public static string SessionCloseGoToOrderFastFoodQuestionTwoTreeFour
        {
            get
            {
                return Localizer.GetStringFromResources("SessionCloseGoToOrderFastFoodQuestionTwoTreeFour");
            }
        }
        public static string SessionClosedMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SessionClosedMessageFormat");
            }
        }
        public static string WorkedHoursFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WorkedHoursFormat");
            }
        }
        public static string WorkedOffFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("WorkedOffFormatString");
            }
        }
        public static string WorkedOffLabel
        {
            get
            {
                return Localizer.GetStringFromResources("WorkedOffLabel");
            }
        }
    }
}
