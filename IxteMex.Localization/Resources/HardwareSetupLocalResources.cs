namespace IxteMex.Localization.Resources
{
    public class HardwareSetupLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("HardwareSetupLocalResources.resx", "IxteMex.Localization.Resources.HardwareSetupLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CashDrawerOptionsIBM
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawerOptionsIBM");
            }
        }
        public static string CashDrawerOptionsMercury
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawerOptionsMercury");
            }
        }
        public static string CashDrawerOptionsShtrih
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawerOptionsShtrih");
            }
        }
        public static string CashRegisterCashNumber
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCashNumber");
            }
        }
        public static string CashRegisterCashNumberAlreadyInUse
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCashNumberAlreadyInUse");
            }
        }
        public static string CashRegisterChequeTextAttributes
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterChequeTextAttributes");
            }
        }
        public static string CashRegisterChequeTextChars
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterChequeTextChars");
            }
        }
        public static string CashRegisterChooseRegister
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterChooseRegister");
            }
        }
        public static string CashRegisterChooseValue
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterChooseValue");
            }
        }
        public static string CashRegisterCloseEncashmentSetupAutoAndPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCloseEncashmentSetupAutoAndPayIn");
            }
        }
        public static string CashRegisterCloseEncashmentSetupFullAndPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCloseEncashmentSetupFullAndPayIn");
            }
        }
        public static string CashRegisterCloseEncashmentSetupPartial
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCloseEncashmentSetupPartial");
            }
        }
        public static string CashRegisterCustomerDisplayChars
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCustomerDisplayChars");
            }
        }
        public static string CashRegisterCustomerDisplayRows
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCustomerDisplayRows");
            }
        }
        public static string CashRegisterEnterValue
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterEnterValue");
            }
        }
        public static string CashRegisterPortNumber
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterPortNumber");
            }
        }
        public static string CashRegisterRestaurantPrintOptionNone
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterRestaurantPrintOptionNone");
            }
        }
        public static string CashRegisterRestaurantPrintOptionTape
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterRestaurantPrintOptionTape");
            }
        }
        public static string CashRegisterRestaurantPrintOptionTapeAndCr
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterRestaurantPrintOptionTapeAndCr");
            }
        }
        public static string CashRegisterWithoutModel
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterWithoutModel");
            }
        }
        public static string CommonBaudSelectPopupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CommonBaudSelectPopupTitle");
            }
        }
        public static string CourierSettlementTypeActualAddress
        {
            get
            {
                return Localizer.GetStringFromResources("CourierSettlementTypeActualAddress");
            }
        }
        public static string CourierSettlementTypeFromCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("CourierSettlementTypeFromCashRegister");
            }
        }
        public static string DefaultValue
        {
            get
            {
                return Localizer.GetStringFromResources("DefaultValue");
            }
        }
        public static string DeviceControlRemoveConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceControlRemoveConfirmation");
            }
        }
        public static string DeviceControlRemoveConfirmationTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceControlRemoveConfirmationTitle");
            }
        }
        public static string DeviceControlRemoveFailedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceControlRemoveFailedFormat");
            }
        }
        public static string DeviceNotConfiguredError
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceNotConfiguredError");
            }
        }
        public static string DevicePortType_COM
        {
            get
            {
                return Localizer.GetStringFromResources("DevicePortType_COM");
            }
        }
        public static string DevicePortType_TCP
        {
            get
            {
                return Localizer.GetStringFromResources("DevicePortType_TCP");
            }
        }
        public static string DeviceStateAdded
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateAdded");
            }
        }
        public static string DeviceStateErrorNoDevice
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateErrorNoDevice");
            }
        }
        public static string DeviceStatePaused
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStatePaused");
            }
        }
        public static string DeviceStateRunning
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateRunning");
            }
        }
        public static string DeviceStateSetup
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateSetup");
            }
        }
        public static string DeviceStateShutdown
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateShutdown");
            }
        }
        public static string DeviceStateStarting
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateStarting");
            }
        }
        public static string DeviceStateStopped
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateStopped");
            }
        }
        public static string DeviceStateStopping
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceStateStopping");
            }
        }
        public static string ExternalCashRegisterModelName
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalCashRegisterModelName");
            }
        }
        public static string ExternalPrinterModelName
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalPrinterModelName");
            }
        }
        public static string ExternalScalesModelName
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalScalesModelName");
            }
        }
        public static string HardwareGetPrinterNamesError
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareGetPrinterNamesError");
            }
        }
        public static string HardwareNoConnectionToRmsServer
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareNoConnectionToRmsServer");
            }
        }
        public static string HardwareNotStartedErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareNotStartedErrorMessage");
            }
        }
        public static string HardwareSaveError
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareSaveError");
            }
        }
        public static string HardwareSavingMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareSavingMessage");
            }
        }
        public static string HardwareSelectTestKindPopupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareSelectTestKindPopupTitle");
            }
        }
        public static string HardwareStartErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareStartErrorMessage");
            }
        }
        public static string HardwareStartingMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareStartingMessage");
            }
        }
        public static string HardwareStopErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareStopErrorMessage");
            }
        }
        public static string HardwareStoppingMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareStoppingMessage");
            }
        }
        public static string HardwareTestErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareTestErrorMessage");
            }
        }
        public static string HardwareTestSuccessMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareTestSuccessMessage");
            }
        }
        public static string HardwareTestingMessage
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareTestingMessage");
            }
        }
        public static string HardwareTypeCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareTypeCashRegister");
            }
        }
        public static string HardwareTypePrinter
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareTypePrinter");
            }
        }
        public static string HardwareTypeScales
        {
            get
            {
                return Localizer.GetStringFromResources("HardwareTypeScales");
            }
        }
        public static string InvalidDeviceName
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidDeviceName");
            }
        }
        public static string InvalidHostAddress
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidHostAddress");
            }
        }
        public static string InvalidValueRange
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidValueRange");
            }
        }
        public static string OfdVersionNone
        {
            get
            {
                return Localizer.GetStringFromResources("OfdVersionNone");
            }
        }
        public static string OfdVersion_1_0
        {
            get
            {
                return Localizer.GetStringFromResources("OfdVersion_1_0");
            }
        }
        public static string OfdVersion_1_05
        {
            get
            {
                return Localizer.GetStringFromResources("OfdVersion_1_05");
            }
        }
        public static string OfdVersion_1_1
        {
            get
            {
                return Localizer.GetStringFromResources("OfdVersion_1_1");
            }
        }
        public static string OfdVersion_1_2
        {
            get
            {
                return Localizer.GetStringFromResources("OfdVersion_1_2");
            }
        }
        public static string OfdVersion_Webkassa
        {
            get
            {
                return Localizer.GetStringFromResources("OfdVersion_Webkassa");
            }
        }
        public static string PrinterTestTextRow1
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow1");
            }
        }
        public static string PrinterTestTextRow10
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow10");
            }
        }
        public static string PrinterTestTextRow11
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow11");
            }
        }
        public static string PrinterTestTextRow2
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow2");
            }
        }
        public static string PrinterTestTextRow3
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow3");
            }
        }
        public static string PrinterTestTextRow4
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow4");
            }
        }
        public static string PrinterTestTextRow5
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow5");
            }
        }
        public static string PrinterTestTextRow6
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow6");
            }
        }
        public static string PrinterTestTextRow7
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow7");
            }
        }
        public static string PrinterTestTextRow8
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow8");
            }
        }
        public static string PrinterTestTextRow9
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterTestTextRow9");
            }
        }
        public static string PrinterWithoutModel
        {
            get
            {
                return Localizer.GetStringFromResources("PrinterWithoutModel");
            }
        }
        public static string ScaleSheetCasDriverMapGramm
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriverMapGramm");
            }
        }
        public static string ScaleSheetCasDriverMapKg
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriverMapKg");
            }
        }
        public static string ScaleSheetCasDriver_AD
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_AD");
            }
        }
        public static string ScaleSheetCasDriver_CL3000
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_CL3000");
            }
        }
        public static string ScaleSheetCasDriver_CL5000
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_CL5000");
            }
        }
        public static string ScaleSheetCasDriver_CL5000J_DM
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_CL5000J_DM");
            }
        }
        public static string ScaleSheetCasDriver_CL5000J_SM
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_CL5000J_SM");
            }
        }
        public static string ScaleSheetCasDriver_CWM4000
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_CWM4000");
            }
        }
        public static string ScaleSheetCasDriver_LP15
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_LP15");
            }
        }
        public static string ScaleSheetCasDriver_LP16
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_LP16");
            }
        }
        public static string ScaleSheetCasDriver_Primer5
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_Primer5");
            }
        }
        public static string ScaleSheetCasDriver_WMNano
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetCasDriver_WMNano");
            }
        }
        public static string ScaleSheetDigiDriver_SM
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetDigiDriver_SM");
            }
        }
        public static string ScaleSheetMassaDriverMapVpm
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetMassaDriverMapVpm");
            }
        }
        public static string ScaleSheetShtrihDriverMapShtrihPos2
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetShtrihDriverMapShtrihPos2");
            }
        }
        public static string ScaleSheetShtrihDriverMapShtrihUniversal
        {
            get
            {
                return Localizer.GetStringFromResources("ScaleSheetShtrihDriverMapShtrihUniversal");
            }
        }
        public static string ScalesDescriptionWidth
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesDescriptionWidth");
            }
        }
        public static string ScalesInvalidDriverType
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesInvalidDriverType");
            }
        }
        public static string ScalesLocalUpd
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesLocalUpd");
            }
        }
        public static string ScalesPortNumber
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesPortNumber");
            }
        }
        public static string ScalesPortTimeout
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesPortTimeout");
            }
        }
        public static string ScalesRemoteTcp
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesRemoteTcp");
            }
        }
        public static string ScalesRemoteUpd
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesRemoteUpd");
            }
        }
        public static string ScalesTimeStable
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesTimeStable");
            }
        }
        public static string ScalesWeightFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesWeightFormat");
            }
        }
        public static string ScalesWithoutModel
        {
            get
            {
                return Localizer.GetStringFromResources("ScalesWithoutModel");
            }
        }
        public static string SelectDeviceType
        {
            get
            {
                return Localizer.GetStringFromResources("SelectDeviceType");
            }
        }
        public static string SelectModel
        {
            get
            {
                return Localizer.GetStringFromResources("SelectModel");
            }
        }
        public static string SubCashRegisterUsedLikePrinterErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("SubCashRegisterUsedLikePrinterErrorMessage");
            }
        }
        public static string UploadSchemeFirstTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("UploadSchemeFirstTerminal");
            }
        }
        public static string UploadSchemeMainCash
        {
            get
            {
                return Localizer.GetStringFromResources("UploadSchemeMainCash");
            }
        }
    }
}
