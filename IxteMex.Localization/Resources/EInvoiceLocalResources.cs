namespace IxteMex.Localization.Resources
{
    public class EInvoiceLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("EInvoiceLocalResources.resx", "IxteMex.Localization.Resources.EInvoiceLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CompanyCouldNotBeFoundNoConnectionToTecnologica
        {
            get
            {
                return Localizer.GetStringFromResources("CompanyCouldNotBeFoundNoConnectionToTecnologica");
            }
        }
        public static string CompanyInfoIsBeingUpdatedPleaseWait
        {
            get
            {
                return Localizer.GetStringFromResources("CompanyInfoIsBeingUpdatedPleaseWait");
            }
        }
        public static string CompanyInfoUpdated
        {
            get
            {
                return Localizer.GetStringFromResources("CompanyInfoUpdated");
            }
        }
        public static string CompanyWithSpecifiedTaxIdNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("CompanyWithSpecifiedTaxIdNotFound");
            }
        }
        public static string ExternalCompanyInfoUpdateMsgTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalCompanyInfoUpdateMsgTitle");
            }
        }
        public static string SplitVat
        {
            get
            {
                return Localizer.GetStringFromResources("SplitVat");
            }
        }
        public static string UnableToUpdateCompanyInfoWrongFormat
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToUpdateCompanyInfoWrongFormat");
            }
        }
    }
}
