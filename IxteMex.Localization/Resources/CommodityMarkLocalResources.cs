namespace IxteMex.Localization.Resources
{
    public class CommodityMarkLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CommodityMarkLocalResources.resx", "IxteMex.Localization.Resources.CommodityMarkLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string BarcodeMarkFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BarcodeMarkFormat");
            }
        }
        public static string Continue
        {
            get
            {
                return Localizer.GetStringFromResources("Continue");
            }
        }
        public static string DeletedMarkIsBelongsAnotherProduct
        {
            get
            {
                return Localizer.GetStringFromResources("DeletedMarkIsBelongsAnotherProduct");
            }
        }
        public static string DeletedMarkIsNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("DeletedMarkIsNotFound");
            }
        }
        public static string ErrorCheckMarkFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorCheckMarkFormat");
            }
        }
        public static string ErrorReadBarcodeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorReadBarcodeFormat");
            }
        }
        public static string MainCashCafeSessionClosed
        {
            get
            {
                return Localizer.GetStringFromResources("MainCashCafeSessionClosed");
            }
        }
        public static string MainCashNotConnected
        {
            get
            {
                return Localizer.GetStringFromResources("MainCashNotConnected");
            }
        }
        public static string MarkAlreadyRead
        {
            get
            {
                return Localizer.GetStringFromResources("MarkAlreadyRead");
            }
        }
        public static string MarkBelongsToAnotherProduct
        {
            get
            {
                return Localizer.GetStringFromResources("MarkBelongsToAnotherProduct");
            }
        }
        public static string MarkCheckFailStatusFailDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckFailStatusFailDescription");
            }
        }
        public static string MarkCheckFailStatusFailOfflineModeDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckFailStatusFailOfflineModeDescription");
            }
        }
        public static string MarkCheckNegativeStatusFailDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckNegativeStatusFailDescription");
            }
        }
        public static string MarkCheckNegativeStatusFailOfflineModeDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckNegativeStatusFailOfflineModeDescription");
            }
        }
        public static string MarkCheckNegativeStatusUncorrectDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckNegativeStatusUncorrectDescription");
            }
        }
        public static string MarkCheckPositiveStatusCorrectDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckPositiveStatusCorrectDescription");
            }
        }
        public static string MarkCheckPositiveStatusFailDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckPositiveStatusFailDescription");
            }
        }
        public static string MarkCheckPositiveStatusFailOfflineModeDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckPositiveStatusFailOfflineModeDescription");
            }
        }
        public static string MarkCheckPositiveStatusUncorrectDescription
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckPositiveStatusUncorrectDescription");
            }
        }
        public static string MarkCheckStatusFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckStatusFormat");
            }
        }
        public static string MarkIsManuallySet
        {
            get
            {
                return Localizer.GetStringFromResources("MarkIsManuallySet");
            }
        }
        public static string MarkIsManuallySetFor
        {
            get
            {
                return Localizer.GetStringFromResources("MarkIsManuallySetFor");
            }
        }
        public static string MarkNotYetRead
        {
            get
            {
                return Localizer.GetStringFromResources("MarkNotYetRead");
            }
        }
        public static string MarkedProducts
        {
            get
            {
                return Localizer.GetStringFromResources("MarkedProducts");
            }
        }
        public static string MaxMarkCountReached
        {
            get
            {
                return Localizer.GetStringFromResources("MaxMarkCountReached");
            }
        }
        public static string MaximumNumberOfMarksInOrderHasBeenReached
        {
            get
            {
                return Localizer.GetStringFromResources("MaximumNumberOfMarksInOrderHasBeenReached");
            }
        }
        public static string MovePositionsProhibitetMaximumNumberOfMarksHasBeenReached
        {
            get
            {
                return Localizer.GetStringFromResources("MovePositionsProhibitetMaximumNumberOfMarksHasBeenReached");
            }
        }
        public static string NotSetContainer
        {
            get
            {
                return Localizer.GetStringFromResources("NotSetContainer");
            }
        }
        public static string OrdersMergeProhibitetMaximumNumberOfMarksHasBeenReached
        {
            get
            {
                return Localizer.GetStringFromResources("OrdersMergeProhibitetMaximumNumberOfMarksHasBeenReached");
            }
        }
        public static string ReadAgain
        {
            get
            {
                return Localizer.GetStringFromResources("ReadAgain");
            }
        }
        public static string ReadingBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("ReadingBarcode");
            }
        }
        public static string Scanner
        {
            get
            {
                return Localizer.GetStringFromResources("Scanner");
            }
        }
        public static string SuccessScanMark
        {
            get
            {
                return Localizer.GetStringFromResources("SuccessScanMark");
            }
        }
        public static string TobaccoMarkBelongAnotherProductFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TobaccoMarkBelongAnotherProductFormat");
            }
        }
        public static string UnknownError
        {
            get
            {
                return Localizer.GetStringFromResources("UnknownError");
            }
        }
        public static string UnsetCashRegisterRepeatAtCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("UnsetCashRegisterRepeatAtCashRegister");
            }
        }
        public static string WarningBarcodeIsNotMarking
        {
            get
            {
                return Localizer.GetStringFromResources("WarningBarcodeIsNotMarking");
            }
        }
        public static string WarningFfd12NotSupported
        {
            get
            {
                return Localizer.GetStringFromResources("WarningFfd12NotSupported");
            }
        }
        public static string WarningMainCashMarkCheckSuccessful
        {
            get
            {
                return Localizer.GetStringFromResources("WarningMainCashMarkCheckSuccessful");
            }
        }
    }
}
