namespace IxteMex.Localization.Resources
{
    public class KzRefundChequeLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("KzRefundChequeLocalResources.resx", "IxteMex.Localization.Resources.KzRefundChequeLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string ChequeFiscalSign
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeFiscalSign");
            }
        }
        public static string ChequeRegistrationNumber
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeRegistrationNumber");
            }
        }
        public static string ChequeType
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeType");
            }
        }
        public static string EditSumPopupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("EditSumPopupTitle");
            }
        }
        public static string EditTimeOfDayPopupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("EditTimeOfDayPopupTitle");
            }
        }
        public static string Offline
        {
            get
            {
                return Localizer.GetStringFromResources("Offline");
            }
        }
        public static string Online
        {
            get
            {
                return Localizer.GetStringFromResources("Online");
            }
        }
    }
}
