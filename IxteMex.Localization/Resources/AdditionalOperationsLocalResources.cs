namespace IxteMex.Localization.Resources
{
    public class AdditionalOperationsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("AdditionalOperationsLocalResources.resx", "IxteMex.Localization.Resources.AdditionalOperationsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CafeSessionIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionIsClosed");
            }
        }
        public static string CafeSessionIsClosedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionIsClosedFormat");
            }
        }
        public static string CheckingTime
        {
            get
            {
                return Localizer.GetStringFromResources("CheckingTime");
            }
        }
        public static string CodePageNumberFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CodePageNumberFormat");
            }
        }
        public static string CopyingDish
        {
            get
            {
                return Localizer.GetStringFromResources("CopyingDish");
            }
        }
        public static string CurrentCashier
        {
            get
            {
                return Localizer.GetStringFromResources("CurrentCashier");
            }
        }
        public static string EmergencyOps
        {
            get
            {
                return Localizer.GetStringFromResources("EmergencyOps");
            }
        }
        public static string IsCorrectCashRegisterTime
        {
            get
            {
                return Localizer.GetStringFromResources("IsCorrectCashRegisterTime");
            }
        }
        public static string OpenCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("OpenCafeSession");
            }
        }
        public static string OpenSessionCheckTimeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OpenSessionCheckTimeFormat");
            }
        }
        public static string OpeningCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("OpeningCafeSession");
            }
        }
        public static string PerformPluginAction
        {
            get
            {
                return Localizer.GetStringFromResources("PerformPluginAction");
            }
        }
        public static string Plugins
        {
            get
            {
                return Localizer.GetStringFromResources("Plugins");
            }
        }
        public static string PrintXReport
        {
            get
            {
                return Localizer.GetStringFromResources("PrintXReport");
            }
        }
        public static string SelectGuestForWhomCopyDish
        {
            get
            {
                return Localizer.GetStringFromResources("SelectGuestForWhomCopyDish");
            }
        }
        public static string SessionNumOpenDateFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SessionNumOpenDateFormat");
            }
        }
        public static string SessionNumOpenFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SessionNumOpenFormat");
            }
        }
    }
}
