namespace IxteMex.Localization.Resources
{
    public class ChequeLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("ChequeLocalResources.resx", "IxteMex.Localization.Resources.ChequeLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AccountingReasonCodePatern
        {
            get
            {
                return Localizer.GetStringFromResources("AccountingReasonCodePatern");
            }
        }
        public static string AddressPartsDelimiter
        {
            get
            {
                return Localizer.GetStringFromResources("AddressPartsDelimiter");
            }
        }
        public static string Ampersand
        {
            get
            {
                return Localizer.GetStringFromResources("Ampersand");
            }
        }
        public static string AuthorizedByList
        {
            get
            {
                return Localizer.GetStringFromResources("AuthorizedByList");
            }
        }
        public static string BanquetReserveType
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetReserveType");
            }
        }
        public static string BillFooterDiscountNamePatternDetailed
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterDiscountNamePatternDetailed");
            }
        }
        public static string BillFooterDiscountNamePatternShort
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterDiscountNamePatternShort");
            }
        }
        public static string BillFooterFullSum
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterFullSum");
            }
        }
        public static string BillFooterIncreaseNamePatternDetailed
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterIncreaseNamePatternDetailed");
            }
        }
        public static string BillFooterIncreaseNamePatternShort
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterIncreaseNamePatternShort");
            }
        }
        public static string BillFooterTotal
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterTotal");
            }
        }
        public static string BillFooterTotalGuestPattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterTotalGuestPattern");
            }
        }
        public static string BillFooterTotalPlain
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterTotalPlain");
            }
        }
        public static string BillFooterTotalWithoutDiscounts
        {
            get
            {
                return Localizer.GetStringFromResources("BillFooterTotalWithoutDiscounts");
            }
        }
        public static string BillHeaderOrderNumberPattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderOrderNumberPattern");
            }
        }
        public static string BillHeaderOrderOpenPattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderOrderOpenPattern");
            }
        }
        public static string BillHeaderOrderPattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderOrderPattern");
            }
        }
        public static string BillHeaderSectionPattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderSectionPattern");
            }
        }
        public static string BillHeaderTablePattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderTablePattern");
            }
        }
        public static string BillHeaderTitle
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderTitle");
            }
        }
        public static string BillHeaderWaiterPattern
        {
            get
            {
                return Localizer.GetStringFromResources("BillHeaderWaiterPattern");
            }
        }
        public static string BulletMinusFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BulletMinusFormat");
            }
        }
        public static string CafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSession");
            }
        }
        public static string CafeSessionClose
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionClose");
            }
        }
        public static string CalculatedChequeSaleFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CalculatedChequeSaleFormat");
            }
        }
        public static string CardPattern
        {
            get
            {
                return Localizer.GetStringFromResources("CardPattern");
            }
        }
        public static string ChequeNumberTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeNumberTemplate");
            }
        }
        public static string ClientFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ClientFormat");
            }
        }
        public static string CounteragentNameCardFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentNameCardFormat");
            }
        }
        public static string DuplicateVatInvoice
        {
            get
            {
                return Localizer.GetStringFromResources("DuplicateVatInvoice");
            }
        }
        public static string GuestNameTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("GuestNameTemplate");
            }
        }
        public static string GuestNumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("GuestNumFormat");
            }
        }
        public static string GuestSign
        {
            get
            {
                return Localizer.GetStringFromResources("GuestSign");
            }
        }
        public static string IndependentModifierAmountForFormat
        {
            get
            {
                return Localizer.GetStringFromResources("IndependentModifierAmountForFormat");
            }
        }
        public static string InnPattern
        {
            get
            {
                return Localizer.GetStringFromResources("InnPattern");
            }
        }
        public static string NameColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("NameColumnHeader");
            }
        }
        public static string OriginalVatInvoice
        {
            get
            {
                return Localizer.GetStringFromResources("OriginalVatInvoice");
            }
        }
        public static string PayIn
        {
            get
            {
                return Localizer.GetStringFromResources("PayIn");
            }
        }
        public static string PayOut
        {
            get
            {
                return Localizer.GetStringFromResources("PayOut");
            }
        }
        public static string PhonePattern
        {
            get
            {
                return Localizer.GetStringFromResources("PhonePattern");
            }
        }
        public static string Prepay
        {
            get
            {
                return Localizer.GetStringFromResources("Prepay");
            }
        }
        public static string PrepayForOrder
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayForOrder");
            }
        }
        public static string ProductAmount
        {
            get
            {
                return Localizer.GetStringFromResources("ProductAmount");
            }
        }
        public static string ProductNameWithSizeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductNameWithSizeFormat");
            }
        }
        public static string Recalculation
        {
            get
            {
                return Localizer.GetStringFromResources("Recalculation");
            }
        }
        public static string RecalculationCompanyHeader
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationCompanyHeader");
            }
        }
        public static string RecalculationExact
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationExact");
            }
        }
        public static string RecalculationFinalSum
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationFinalSum");
            }
        }
        public static string RecalculationInitiator
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationInitiator");
            }
        }
        public static string RecalculationMinusSum
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationMinusSum");
            }
        }
        public static string RecalculationPlusSum
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationPlusSum");
            }
        }
        public static string RecalculationPriorSum
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationPriorSum");
            }
        }
        public static string RecalculationRealSum
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculationRealSum");
            }
        }
        public static string ReserveReserveType
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveReserveType");
            }
        }
        public static string ResponsibleCashiersList
        {
            get
            {
                return Localizer.GetStringFromResources("ResponsibleCashiersList");
            }
        }
        public static string ResultSum
        {
            get
            {
                return Localizer.GetStringFromResources("ResultSum");
            }
        }
        public static string RoomTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("RoomTemplate");
            }
        }
        public static string ShortAddressBuildingFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressBuildingFormat");
            }
        }
        public static string ShortAddressHouseFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressHouseFormat");
            }
        }
        public static string ShortAddressStreetFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressStreetFormat");
            }
        }
    }
}
