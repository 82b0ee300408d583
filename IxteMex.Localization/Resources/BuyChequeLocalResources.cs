namespace IxteMex.Localization.Resources
{
    public class BuyChequeLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("BuyChequeLocalResources.resx", "IxteMex.Localization.Resources.BuyChequeLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string BuyChequeType
        {
            get
            {
                return Localizer.GetStringFromResources("BuyChequeType");
            }
        }
        public static string BuyRefundTransactionComment
        {
            get
            {
                return Localizer.GetStringFromResources("BuyRefundTransactionComment");
            }
        }
        public static string BuyTransactionComment
        {
            get
            {
                return Localizer.GetStringFromResources("BuyTransactionComment");
            }
        }
        public static string ChequeTypeBuy
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeTypeBuy");
            }
        }
        public static string ChequeTypeBuyRefund
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeTypeBuyRefund");
            }
        }
        public static string PrintBuyChequeInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("PrintBuyChequeInProgress");
            }
        }
        public static string PrintBuyRefundChequeInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("PrintBuyRefundChequeInProgress");
            }
        }
    }
}
