namespace IxteMex.Localization.Resources
{
    public class PayInOutLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("PayInOutLocalResources.resx", "IxteMex.Localization.Resources.PayInOutLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CashDrawerHasNotEnoughCash
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawerHasNotEnoughCash");
            }
        }
        public static string CashRegisterHasNotEnoughCash
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterHasNotEnoughCash");
            }
        }
        public static string ChooseEmployeeForPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseEmployeeForPayIn");
            }
        }
        public static string ChooseEmployeeForPayOut
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseEmployeeForPayOut");
            }
        }
        public static string ChooseGuestForPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseGuestForPayIn");
            }
        }
        public static string ChooseGuestForPayOut
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseGuestForPayOut");
            }
        }
        public static string ChooseSupplierForPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseSupplierForPayIn");
            }
        }
        public static string ChooseSupplierForPayOut
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseSupplierForPayOut");
            }
        }
        public static string NoPayInTypes
        {
            get
            {
                return Localizer.GetStringFromResources("NoPayInTypes");
            }
        }
        public static string NoPayOutTypes
        {
            get
            {
                return Localizer.GetStringFromResources("NoPayOutTypes");
            }
        }
        public static string PayIn
        {
            get
            {
                return Localizer.GetStringFromResources("PayIn");
            }
        }
        public static string PayInAndRequiredComment
        {
            get
            {
                return Localizer.GetStringFromResources("PayInAndRequiredComment");
            }
        }
        public static string PayInOrOut
        {
            get
            {
                return Localizer.GetStringFromResources("PayInOrOut");
            }
        }
        public static string PayInProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("PayInProcessing");
            }
        }
        public static string PayOut
        {
            get
            {
                return Localizer.GetStringFromResources("PayOut");
            }
        }
        public static string PayOutAndRequiredComment
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutAndRequiredComment");
            }
        }
        public static string PayOutProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutProcessing");
            }
        }
        public static string PleaseInputSum
        {
            get
            {
                return Localizer.GetStringFromResources("PleaseInputSum");
            }
        }
        public static string PleaseInputSumThatSatisfiesToLimit
        {
            get
            {
                return Localizer.GetStringFromResources("PleaseInputSumThatSatisfiesToLimit");
            }
        }
        public static string ThisPayInOutTypeRequiresComment
        {
            get
            {
                return Localizer.GetStringFromResources("ThisPayInOutTypeRequiresComment");
            }
        }
    }
}
