namespace IxteMex.Localization.Resources
{
    public class KitchenDisplayLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("KitchenDisplayLocalResources.resx", "IxteMex.Localization.Resources.KitchenDisplayLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AdjacentSectionsLabel
        {
            get
            {
                return Localizer.GetStringFromResources("AdjacentSectionsLabel");
            }
        }
        public static string ComboDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("ComboDataFilterLabel");
            }
        }
        public static string PhoneDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("PhoneDataFilterLabel");
            }
        }
        public static string OrganizationDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("OrganizationDataFilterLabel");
            }
        }
        public static string OrderCommentDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("OrderCommentDataFilterLabel");
            }
        }
        public static string DeliveryAddressDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryAddressDataFilterLabel");
            }
        }
        public static string CustomerDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerDataFilterLabel");
            }
        }
        public static string GuestWishDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("GuestWishDataFilterLabel");
            }
        }
        public static string WithoutDishesDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("WithoutDishesDataFilterLabel");
            }
        }
        public static string TimeSpentDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("TimeSpentDataFilterLabel");
            }
        }
        public static string CommonServiceTypeFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("CommonServiceTypeFilterLabel");
            }
        }
        public static string ConfirmHeterogeneousStatusChange
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmHeterogeneousStatusChange");
            }
        }
        public static string ConfirmJumpStatusChange
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmJumpStatusChange");
            }
        }
        public static string CookingCompletedStatusName
        {
            get
            {
                return Localizer.GetStringFromResources("CookingCompletedStatusName");
            }
        }
        public static string CookingNewStatusName
        {
            get
            {
                return Localizer.GetStringFromResources("CookingNewStatusName");
            }
        }
        public static string CookingStartedStatusName
        {
            get
            {
                return Localizer.GetStringFromResources("CookingStartedStatusName");
            }
        }
        public static string CurrentTimePeakModeNormal
        {
            get
            {
                return Localizer.GetStringFromResources("CurrentTimePeakModeNormal");
            }
        }
        public static string CurrentTimePeakModePeak
        {
            get
            {
                return Localizer.GetStringFromResources("CurrentTimePeakModePeak");
            }
        }
        public static string DeliveryByCourierServiceTypeFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryByCourierServiceTypeFilterLabel");
            }
        }
        public static string DeliveryCommentDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCommentDataFilterLabel");
            }
        }
        public static string DeliveryCommentMessageBoxTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCommentMessageBoxTitle");
            }
        }
        public static string DeliveryPickupServiceTypeFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryPickupServiceTypeFilterLabel");
            }
        }
        public static string ErrorKitchenTimeModeSet
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorKitchenTimeModeSet");
            }
        }
        public static string ExternalNumberDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalNumberDataFilterLabel");
            }
        }
        public static string GuestNameByOrderItem
        {
            get
            {
                return Localizer.GetStringFromResources("GuestNameByOrderItem");
            }
        }
        public static string ItemAmountUpdateFailed
        {
            get
            {
                return Localizer.GetStringFromResources("ItemAmountUpdateFailed");
            }
        }
        public static string ItemStatusUpdatingProgressText
        {
            get
            {
                return Localizer.GetStringFromResources("ItemStatusUpdatingProgressText");
            }
        }
        public static string ItemsAmountUpdateFailed
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsAmountUpdateFailed");
            }
        }
        public static string KitchenColumnAutoCloseTitle
        {
            get
            {
                return Localizer.GetStringFromResources("KitchenColumnAutoCloseTitle");
            }
        }
        public static string ModifierAddedSettingsTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ModifierAddedSettingsTitle");
            }
        }
        public static string MoveDishToTheNextState
        {
            get
            {
                return Localizer.GetStringFromResources("MoveDishToTheNextState");
            }
        }
        public static string MoveDishToThePrevState
        {
            get
            {
                return Localizer.GetStringFromResources("MoveDishToThePrevState");
            }
        }
        public static string NotificationTab
        {
            get
            {
                return Localizer.GetStringFromResources("NotificationTab");
            }
        }
        public static string OrderManagmanetTab
        {
            get
            {
                return Localizer.GetStringFromResources("OrderManagmanetTab");
            }
        }
        public static string OrderNumberAndServeGroupNumberFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderNumberAndServeGroupNumberFormat");
            }
        }
        public static string OrderSortTypeFastCode
        {
            get
            {
                return Localizer.GetStringFromResources("OrderSortTypeFastCode");
            }
        }
        public static string ProcessingStatusIdleName
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessingStatusIdleName");
            }
        }
        public static string ProcessingStatusPackedName
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessingStatusPackedName");
            }
        }
        public static string ProcessingStatusProcessedName
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessingStatusProcessedName");
            }
        }
        public static string ProcessingStatusSaveFailed
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessingStatusSaveFailed");
            }
        }
        public static string ProcessingStatusServedName
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessingStatusServedName");
            }
        }
        public static string ProductDeletedSettingsTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ProductDeletedSettingsTitle");
            }
        }
        public static string ProductDetailsNameAndAmountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductDetailsNameAndAmountFormat");
            }
        }
        public static string ProductDetailsProductAndModifiersFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductDetailsProductAndModifiersFormat");
            }
        }
        public static string SelectDishOrModificator
        {
            get
            {
                return Localizer.GetStringFromResources("SelectDishOrModificator");
            }
        }
        public static string ShowWaiterNameInOrder
        {
            get
            {
                return Localizer.GetStringFromResources("ShowWaiterNameInOrder");
            }
        }
        public static string SourceOrderDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("SourceOrderDataFilterLabel");
            }
        }
        public static string TabNameDataFilterLabel
        {
            get
            {
                return Localizer.GetStringFromResources("TabNameDataFilterLabel");
            }
        }
        public static string TimeLeftMoreThan24Hours
        {
            get
            {
                return Localizer.GetStringFromResources("TimeLeftMoreThan24Hours");
            }
        }
        public static string TimeLeftMoreThanHour
        {
            get
            {
                return Localizer.GetStringFromResources("TimeLeftMoreThanHour");
            }
        }
        public static string TimeLeftToServeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TimeLeftToServeFormat");
            }
        }
        public static string TimeLeftToServeFullFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TimeLeftToServeFullFormat");
            }
        }
        public static string TimeNormalModeLabel
        {
            get
            {
                return Localizer.GetStringFromResources("TimeNormalModeLabel");
            }
        }
        public static string TimePeakModeChangeWarningTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TimePeakModeChangeWarningTemplate");
            }
        }
        public static string TimePeakModeLabel
        {
            get
            {
                return Localizer.GetStringFromResources("TimePeakModeLabel");
            }
        }
        public static string WorkshopsAndStatusesTab
        {
            get
            {
                return Localizer.GetStringFromResources("WorkshopsAndStatusesTab");
            }
        }
    }
}
