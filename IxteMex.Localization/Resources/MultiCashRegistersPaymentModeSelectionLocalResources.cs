namespace IxteMex.Localization.Resources
{
    public class MultiCashRegistersPaymentModeSelectionLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("MultiCashRegistersPaymentModeSelectionLocalResources.resx", "IxteMex.Localization.Resources.MultiCashRegistersPaymentModeSelectionLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string PointOfSaleDeletedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PointOfSaleDeletedFormat");
            }
        }
    }
}
