namespace IxteMex.Localization.Resources
{
    public class EmergencyOperationsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("EmergencyOperationsLocalResources.resx", "IxteMex.Localization.Resources.EmergencyOperationsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AgentAddressColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("AgentAddressColumnHeader");
            }
        }
        public static string CafeSessionCloseOperationName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionCloseOperationName");
            }
        }
        public static string DisableEditOrderWithFiscalizationError
        {
            get
            {
                return Localizer.GetStringFromResources("DisableEditOrderWithFiscalizationError");
            }
        }
        public static string EnableEditOrderWithFiscalizationError
        {
            get
            {
                return Localizer.GetStringFromResources("EnableEditOrderWithFiscalizationError");
            }
        }
        public static string ForCloseCafeSessionNeedClosePaidDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("ForCloseCafeSessionNeedClosePaidDeliveries");
            }
        }
        public static string ForCloseCafeSessionNeedClosePrepaidDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("ForCloseCafeSessionNeedClosePrepaidDeliveries");
            }
        }
        public static string ForCloseCafeSessionNeedCloseOutdatedYesterdayDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("ForCloseCafeSessionNeedCloseOutdatedYesterdayDeliveries");
            }
        }
        public static string ForCloseCafeSessionNeedCloseOutdatedTodayDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("ForCloseCafeSessionNeedCloseOutdatedTodayDeliveries");
            }
        }
        public static string LockedBanquetDescriptionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("LockedBanquetDescriptionFormat");
            }
        }
        public static string LockedDeliveryDescriptionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("LockedDeliveryDescriptionFormat");
            }
        }
        public static string LockedDocumentDescriptionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("LockedDocumentDescriptionFormat");
            }
        }
        public static string LockedEntitiesCountColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("LockedEntitiesCountColumnHeader");
            }
        }
        public static string LockedEntityDescriptionsColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("LockedEntityDescriptionsColumnHeader");
            }
        }
        public static string LockedOrderDescriptionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("LockedOrderDescriptionFormat");
            }
        }
        public static string LockedReserveDescriptionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("LockedReserveDescriptionFormat");
            }
        }
        public static string ManualResetLocks
        {
            get
            {
                return Localizer.GetStringFromResources("ManualResetLocks");
            }
        }
        public static string ManualResetLocksConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("ManualResetLocksConfirmation");
            }
        }
        public static string ResetTerminalSynchronization
        {
            get
            {
                return Localizer.GetStringFromResources("ResetTerminalSynchronization");
            }
        }
        public static string ResetTerminalSynchronizationConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("ResetTerminalSynchronizationConfirmation");
            }
        }
        public static string SwitchSendAttendancesInfoToServerFlagMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("SwitchSendAttendancesInfoToServerFlagMessageTitle");
            }
        }
        public static string SwitchSendAttendancesInfoToServerFlagOffButtonText
        {
            get
            {
                return Localizer.GetStringFromResources("SwitchSendAttendancesInfoToServerFlagOffButtonText");
            }
        }
        public static string SwitchSendAttendancesInfoToServerFlagOnButtonText
        {
            get
            {
                return Localizer.GetStringFromResources("SwitchSendAttendancesInfoToServerFlagOnButtonText");
            }
        }
        public static string TerminalIsMainCashHint
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalIsMainCashHint");
            }
        }
        public static string TerminalNameColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalNameColumnHeader");
            }
        }
    }
}
