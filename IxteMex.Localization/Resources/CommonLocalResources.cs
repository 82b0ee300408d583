namespace IxteMex.Localization.Resources
{
    public class CommonLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CommonLocalResources.resx", "IxteMex.Localization.Resources.CommonLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AddonHasNoSignatureFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AddonHasNoSignatureFormat");
            }
        }
        public static string AddonsHaveNoSignatureFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AddonsHaveNoSignatureFormat");
            }
        }
        public static string AgentCommunicationError
        {
            get
            {
                return Localizer.GetStringFromResources("AgentCommunicationError");
            }
        }
        public static string AgentCommunicationErrorDetails
        {
            get
            {
                return Localizer.GetStringFromResources("AgentCommunicationErrorDetails");
            }
        }
        public static string AgentCrashedError
        {
            get
            {
                return Localizer.GetStringFromResources("AgentCrashedError");
            }
        }
        public static string AgentTimeoutError
        {
            get
            {
                return Localizer.GetStringFromResources("AgentTimeoutError");
            }
        }
        public static string AgentUnhandledException
        {
            get
            {
                return Localizer.GetStringFromResources("AgentUnhandledException");
            }
        }
        public static string Attention
        {
            get
            {
                return Localizer.GetStringFromResources("Attention");
            }
        }
        public static string CannotClosePersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("CannotClosePersonalSession");
            }
        }
        public static string CannotCopyCombo
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCopyCombo");
            }
        }
        public static string CannotEditCombo
        {
            get
            {
                return Localizer.GetStringFromResources("CannotEditCombo");
            }
        }
        public static string CardActivation
        {
            get
            {
                return Localizer.GetStringFromResources("CardActivation");
            }
        }
        public static string CardAlreadySubstituted
        {
            get
            {
                return Localizer.GetStringFromResources("CardAlreadySubstituted");
            }
        }
        public static string CardAuth
        {
            get
            {
                return Localizer.GetStringFromResources("CardAuth");
            }
        }
        public static string CardBlock
        {
            get
            {
                return Localizer.GetStringFromResources("CardBlock");
            }
        }
        public static string CardCancel
        {
            get
            {
                return Localizer.GetStringFromResources("CardCancel");
            }
        }
        public static string CardCancelAuth
        {
            get
            {
                return Localizer.GetStringFromResources("CardCancelAuth");
            }
        }
        public static string CardIsLocal
        {
            get
            {
                return Localizer.GetStringFromResources("CardIsLocal");
            }
        }
        public static string CardReaderNotConfiguredError
        {
            get
            {
                return Localizer.GetStringFromResources("CardReaderNotConfiguredError");
            }
        }
        public static string CardReplenishment
        {
            get
            {
                return Localizer.GetStringFromResources("CardReplenishment");
            }
        }
        public static string CardStorno
        {
            get
            {
                return Localizer.GetStringFromResources("CardStorno");
            }
        }
        public static string CardUnblock
        {
            get
            {
                return Localizer.GetStringFromResources("CardUnblock");
            }
        }
        public static string CardWriteoff
        {
            get
            {
                return Localizer.GetStringFromResources("CardWriteoff");
            }
        }
        public static string CashRegisterAccountNotDefined
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterAccountNotDefined");
            }
        }
        public static string CashServerStartup_AgentStarting
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_AgentStarting");
            }
        }
        public static string CashServerStartup_CheckVersion
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_CheckVersion");
            }
        }
        public static string CashServerStartup_DBInitializing
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_DBInitializing");
            }
        }
        public static string CashServerStartup_FirstPersonalSessionsSynchronization_MainCash
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_FirstPersonalSessionsSynchronization_MainCash");
            }
        }
        public static string CashServerStartup_FirstPersonalSessionsSynchronization_Terminal
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_FirstPersonalSessionsSynchronization_Terminal");
            }
        }
        public static string CashServerStartup_LoadingDataFromServer
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_LoadingDataFromServer");
            }
        }
        public static string CashServerStartup_LocalDataProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_LocalDataProcessing");
            }
        }
        public static string CashServerStartup_LocalDataReading
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_LocalDataReading");
            }
        }
        public static string CashServerStartup_LongSyncServerBackup
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_LongSyncServerBackup");
            }
        }
        public static string CashServerStartup_PluginsLoading
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_PluginsLoading");
            }
        }
        public static string CashServerStartup_PosError
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_PosError");
            }
        }
        public static string CashServerStartup_Started
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_Started");
            }
        }
        public static string CashServerStartup_Stopped
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_Stopped");
            }
        }
        public static string CashServerStartup_Stopping
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_Stopping");
            }
        }
        public static string CashServerStartup_SyncServerBackup
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_SyncServerBackup");
            }
        }
        public static string CashServerStartup_TerminalRegistering
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_TerminalRegistering");
            }
        }
        public static string CashServerStartup_UpdateQueueInitializing
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_UpdateQueueInitializing");
            }
        }
        public static string CashServerStartup_ValidateExistingOrders
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_ValidateExistingOrders");
            }
        }
        public static string CashServerStartup_WCFServicesStarting
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_WCFServicesStarting");
            }
        }
        public static string CashServerStartup_velvoBexStartUp
        {
            get
            {
                return Localizer.GetStringFromResources("CashServerStartup_velvoBexStartUp");
            }
        }
        public static string ChooseEmployeeForCashDrawerLink
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseEmployeeForCashDrawerLink");
            }
        }
        public static string ChooseEmployeeForCashDrawerUnlink
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseEmployeeForCashDrawerUnlink");
            }
        }
        public static string ChooseEmployeeForSubstitution
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseEmployeeForSubstitution");
            }
        }
        public static string ChoosePayInOutType
        {
            get
            {
                return Localizer.GetStringFromResources("ChoosePayInOutType");
            }
        }
        public static string ClosingPersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("ClosingPersonalSession");
            }
        }
        public static string ConfigFileIsBrokenError
        {
            get
            {
                return Localizer.GetStringFromResources("ConfigFileIsBrokenError");
            }
        }
        public static string ConfigFileWaiterLockError
        {
            get
            {
                return Localizer.GetStringFromResources("ConfigFileWaiterLockError");
            }
        }
        public static string ConfirmAssignNewSubstCard
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmAssignNewSubstCard");
            }
        }
        public static string ConnectionError
        {
            get
            {
                return Localizer.GetStringFromResources("ConnectionError");
            }
        }
        public static string CreatingBackupBeforeUpgrade
        {
            get
            {
                return Localizer.GetStringFromResources("CreatingBackupBeforeUpgrade");
            }
        }
        public static string DbUpgrading
        {
            get
            {
                return Localizer.GetStringFromResources("DbUpgrading");
            }
        }
        public static string DefaultTableNotDefined
        {
            get
            {
                return Localizer.GetStringFromResources("DefaultTableNotDefined");
            }
        }
        public static string DefaultTaxName
        {
            get
            {
                return Localizer.GetStringFromResources("DefaultTaxName");
            }
        }
        public static string DeviceIsNotConnected
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceIsNotConnected");
            }
        }
        public static string DishesMovedFromFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DishesMovedFromFormat");
            }
        }
        public static string DishesMovedToFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DishesMovedToFormat");
            }
        }
        public static string Error
        {
            get
            {
                return Localizer.GetStringFromResources("Error");
            }
        }
        public static string ExceededModuleIdMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ExceededModuleIdMessage");
            }
        }
        public static string ExpiredModuleIdMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ExpiredModuleIdMessage");
            }
        }
        public static string GroupNotDefine
        {
            get
            {
                return Localizer.GetStringFromResources("GroupNotDefine");
            }
        }
        public static string ImpossibleToCopyComboWithComment
        {
            get
            {
                return Localizer.GetStringFromResources("ImpossibleToCopyComboWithComment");
            }
        }
        public static string IncompatibleAssemblyVersionTempate
        {
            get
            {
                return Localizer.GetStringFromResources("IncompatibleAssemblyVersionTempate");
            }
        }
        public static string IncompatibleWithMainCashPluginsSet
        {
            get
            {
                return Localizer.GetStringFromResources("IncompatibleWithMainCashPluginsSet");
            }
        }
        public static string InsufficientLicenseMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("InsufficientLicenseMessageTitle");
            }
        }
        public static string ItemCourseAssigned
        {
            get
            {
                return Localizer.GetStringFromResources("ItemCourseAssigned");
            }
        }
        public static string ItemCourseChanged
        {
            get
            {
                return Localizer.GetStringFromResources("ItemCourseChanged");
            }
        }
        public static string KeyAlreadySubstituted
        {
            get
            {
                return Localizer.GetStringFromResources("KeyAlreadySubstituted");
            }
        }
        public static string KeyIsBusy
        {
            get
            {
                return Localizer.GetStringFromResources("KeyIsBusy");
            }
        }
        public static string LoadingCorporateSettings
        {
            get
            {
                return Localizer.GetStringFromResources("LoadingCorporateSettings");
            }
        }
        public static string NewOrderNumbersOnSplittingFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NewOrderNumbersOnSplittingFormat");
            }
        }
        public static string NoSyncStateForAgentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NoSyncStateForAgentFormat");
            }
        }
        public static string NoTablesDefined
        {
            get
            {
                return Localizer.GetStringFromResources("NoTablesDefined");
            }
        }
        public static string NotFoundLinkUserWithCashDrawer
        {
            get
            {
                return Localizer.GetStringFromResources("NotFoundLinkUserWithCashDrawer");
            }
        }
        public static string NullDriverDeviceNeedSetupMessage
        {
            get
            {
                return Localizer.GetStringFromResources("NullDriverDeviceNeedSetupMessage");
            }
        }
        public static string NullDriverDeviceNeedSetupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("NullDriverDeviceNeedSetupTitle");
            }
        }
        public static string OldGuestCount
        {
            get
            {
                return Localizer.GetStringFromResources("OldGuestCount");
            }
        }
        public static string OldItemSize
        {
            get
            {
                return Localizer.GetStringFromResources("OldItemSize");
            }
        }
        public static string OpeningPersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("OpeningPersonalSession");
            }
        }
        public static string OperationCanceled
        {
            get
            {
                return Localizer.GetStringFromResources("OperationCanceled");
            }
        }
        public static string OrderServiceTypeCommon
        {
            get
            {
                return Localizer.GetStringFromResources("OrderServiceTypeCommon");
            }
        }
        public static string OrderServiceTypeDeliveryByCourier
        {
            get
            {
                return Localizer.GetStringFromResources("OrderServiceTypeDeliveryByCourier");
            }
        }
        public static string OrderServiceTypeDeliveryPickup
        {
            get
            {
                return Localizer.GetStringFromResources("OrderServiceTypeDeliveryPickup");
            }
        }
        public static string PayInAction
        {
            get
            {
                return Localizer.GetStringFromResources("PayInAction");
            }
        }
        public static string PayOutAction
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutAction");
            }
        }
        public static string PersonalSessionLastRoleChangeDateLaterThanCloseDate
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionLastRoleChangeDateLaterThanCloseDate");
            }
        }
        public static string PersonalSessionLastRoleChangeDateLaterThanRoleChangeDate
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionLastRoleChangeDateLaterThanRoleChangeDate");
            }
        }
        public static string PersonalSessionOpenDateLaterThanCloseDate
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionOpenDateLaterThanCloseDate");
            }
        }
        public static string PersonalSessionOpenDateLaterThanRoleChangeDate
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionOpenDateLaterThanRoleChangeDate");
            }
        }
        public static string PluginBlockedByValidationPolicy
        {
            get
            {
                return Localizer.GetStringFromResources("PluginBlockedByValidationPolicy");
            }
        }
        public static string PluginsBlockedByValidationPolicy
        {
            get
            {
                return Localizer.GetStringFromResources("PluginsBlockedByValidationPolicy");
            }
        }
        public static string RequireRightConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("RequireRightConfirmation");
            }
        }
        public static string RollUpCard
        {
            get
            {
                return Localizer.GetStringFromResources("RollUpCard");
            }
        }
        public static string ScaleErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleErrorFormat");
            }
        }
        public static string SelectedPaymentTypeIsIncompatibleWithCategory
        {
            get
            {
                return Localizer.GetStringFromResources("SelectedPaymentTypeIsIncompatibleWithCategory");
            }
        }
        public static string ServerDataRequest
        {
            get
            {
                return Localizer.GetStringFromResources("ServerDataRequest");
            }
        }
        public static string ServerError
        {
            get
            {
                return Localizer.GetStringFromResources("ServerError");
            }
        }
        public static string ServerIsWaitingForALicence
        {
            get
            {
                return Localizer.GetStringFromResources("ServerIsWaitingForALicence");
            }
        }
        public static string ServerLicenseIsExpired
        {
            get
            {
                return Localizer.GetStringFromResources("ServerLicenseIsExpired");
            }
        }
        public static string ServerStartingUp
        {
            get
            {
                return Localizer.GetStringFromResources("ServerStartingUp");
            }
        }
        public static string ServerVersionIsOutOfDate
        {
            get
            {
                return Localizer.GetStringFromResources("ServerVersionIsOutOfDate");
            }
        }
        public static string SimplePaymentTypeNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("SimplePaymentTypeNotFound");
            }
        }
        public static string SoftwareInternalError
        {
            get
            {
                return Localizer.GetStringFromResources("SoftwareInternalError");
            }
        }
        public static string SoftwareVersionIsOutOfDate
        {
            get
            {
                return Localizer.GetStringFromResources("SoftwareVersionIsOutOfDate");
            }
        }
        public static string SubstitutionCardCommentString
        {
            get
            {
                return Localizer.GetStringFromResources("SubstitutionCardCommentString");
            }
        }
        public static string SystemRecoveryInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("SystemRecoveryInProgress");
            }
        }
        public static string TerminalNotRegistered
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalNotRegistered");
            }
        }
        public static string TheComponentIsRequiredAndCannotBeUnchecked
        {
            get
            {
                return Localizer.GetStringFromResources("TheComponentIsRequiredAndCannotBeUnchecked");
            }
        }
        public static string TheComponentModifierIsRequiredAndCannotBeUnchecked
        {
            get
            {
                return Localizer.GetStringFromResources("TheComponentModifierIsRequiredAndCannotBeUnchecked");
            }
        }
        public static string TheModifierIsRequiredAndCannotBeUnchecked
        {
            get
            {
                return Localizer.GetStringFromResources("TheModifierIsRequiredAndCannotBeUnchecked");
            }
        }
        public static string ThePartOfDishOrServiceIsRequiredAndCannotBeUnchecked
        {
            get
            {
                return Localizer.GetStringFromResources("ThePartOfDishOrServiceIsRequiredAndCannotBeUnchecked");
            }
        }
        public static string TheSelectedPositionIsPartOfComboAndCannotBeRemoved
        {
            get
            {
                return Localizer.GetStringFromResources("TheSelectedPositionIsPartOfComboAndCannotBeRemoved");
            }
        }
        public static string UnableToCancelPrintOfNonprintedGuestCheque
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToCancelPrintOfNonprintedGuestCheque");
            }
        }
        public static string UninitializedEntitiesExistAfterLoadingError
        {
            get
            {
                return Localizer.GetStringFromResources("UninitializedEntitiesExistAfterLoadingError");
            }
        }
        public static string UnknownError
        {
            get
            {
                return Localizer.GetStringFromResources("UnknownError");
            }
        }
        public static string UnknownErrorOcured
        {
            get
            {
                return Localizer.GetStringFromResources("UnknownErrorOcured");
            }
        }
        public static string UnlicensedModuleIdMessage
        {
            get
            {
                return Localizer.GetStringFromResources("UnlicensedModuleIdMessage");
            }
        }
        public static string UpgradingData
        {
            get
            {
                return Localizer.GetStringFromResources("UpgradingData");
            }
        }
        public static string Warning
        {
            get
            {
                return Localizer.GetStringFromResources("Warning");
            }
        }
        public static string WithoutTaxCategory
        {
            get
            {
                return Localizer.GetStringFromResources("WithoutTaxCategory");
            }
        }
        public static string WrongEdition
        {
            get
            {
                return Localizer.GetStringFromResources("WrongEdition");
            }
        }
        public static string WrongUsernameOrPassword
        {
            get
            {
                return Localizer.GetStringFromResources("WrongUsernameOrPassword");
            }
        }
    }
}
