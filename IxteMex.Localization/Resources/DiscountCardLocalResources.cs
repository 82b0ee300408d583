namespace IxteMex.Localization.Resources
{
    public class DiscountCardLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("DiscountCardLocalResources.resx", "IxteMex.Localization.Resources.DiscountCardLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AmbiguousCard
        {
            get
            {
                return Localizer.GetStringFromResources("AmbiguousCard");
            }
        }
        public static string ApplyDiscountOrPriceCategory
        {
            get
            {
                return Localizer.GetStringFromResources("ApplyDiscountOrPriceCategory");
            }
        }
        public static string CanDeleteOldOrderCustomersFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CanDeleteOldOrderCustomersFormat");
            }
        }
        public static string CannotApplyDiscountsToReadonlyOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotApplyDiscountsToReadonlyOrder");
            }
        }
        public static string Card
        {
            get
            {
                return Localizer.GetStringFromResources("Card");
            }
        }
        public static string CardIsInactive
        {
            get
            {
                return Localizer.GetStringFromResources("CardIsInactive");
            }
        }
        public static string CardNotRegisteredWarning
        {
            get
            {
                return Localizer.GetStringFromResources("CardNotRegisteredWarning");
            }
        }
        public static string CardOrBarcodeNotRegisteredWarning
        {
            get
            {
                return Localizer.GetStringFromResources("CardOrBarcodeNotRegisteredWarning");
            }
        }
        public static string CardParsing
        {
            get
            {
                return Localizer.GetStringFromResources("CardParsing");
            }
        }
        public static string CardWithNumberIsApplied
        {
            get
            {
                return Localizer.GetStringFromResources("CardWithNumberIsApplied");
            }
        }
        public static string CardWithNumberNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("CardWithNumberNotFound");
            }
        }
        public static string CouponUnbindConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("CouponUnbindConfirmation");
            }
        }
        public static string CouponUnbindConfirmationTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CouponUnbindConfirmationTitle");
            }
        }
        public static string CouponsUnbindConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("CouponsUnbindConfirmation");
            }
        }
        public static string CouponsUnbindConfirmationTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CouponsUnbindConfirmationTitle");
            }
        }
        public static string Discount
        {
            get
            {
                return Localizer.GetStringFromResources("Discount");
            }
        }
        public static string DiscountCannotBeAppliedByCardNumber
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountCannotBeAppliedByCardNumber");
            }
        }
        public static string DiscountCardsNotUpdated
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountCardsNotUpdated");
            }
        }
        public static string DiscountWithCardNumberIsNotConfigured
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountWithCardNumberIsNotConfigured");
            }
        }
        public static string DiscountWithNameIsInactive
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountWithNameIsInactive");
            }
        }
        public static string DiscountWithNameIsInactiveAtSection
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountWithNameIsInactiveAtSection");
            }
        }
        public static string DiscountWithNameIsInactiveForOrderServiceType
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountWithNameIsInactiveForOrderServiceType");
            }
        }
        public static string EnterDiscountSumError
        {
            get
            {
                return Localizer.GetStringFromResources("EnterDiscountSumError");
            }
        }
        public static string EnterDiscountSumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EnterDiscountSumFormat");
            }
        }
        public static string EnterDynamicDiscountSum
        {
            get
            {
                return Localizer.GetStringFromResources("EnterDynamicDiscountSum");
            }
        }
        public static string IsNotCardDiscountType
        {
            get
            {
                return Localizer.GetStringFromResources("IsNotCardDiscountType");
            }
        }
        public static string LuckyTicketBonusName
        {
            get
            {
                return Localizer.GetStringFromResources("LuckyTicketBonusName");
            }
        }
        public static string LuckyTicketCardNotFoundWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("LuckyTicketCardNotFoundWarningFormat");
            }
        }
        public static string LuckyTicketNoConnectionToRmsServer
        {
            get
            {
                return Localizer.GetStringFromResources("LuckyTicketNoConnectionToRmsServer");
            }
        }
        public static string MinOrderSumRestrictionWarning
        {
            get
            {
                return Localizer.GetStringFromResources("MinOrderSumRestrictionWarning");
            }
        }
        public static string OnlyOneCategorisedPaymentAsDiscountCanBeInOrder
        {
            get
            {
                return Localizer.GetStringFromResources("OnlyOneCategorisedPaymentAsDiscountCanBeInOrder");
            }
        }
        public static string PaymentAsDiscountTypeNotSet
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentAsDiscountTypeNotSet");
            }
        }
        public static string PriceCategoryManuallyAssignDisableMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("PriceCategoryManuallyAssignDisableMessageTemplate");
            }
        }
        public static string UnableToApplyDiscountOrPriceCategoryFormat
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToApplyDiscountOrPriceCategoryFormat");
            }
        }
    }
}
