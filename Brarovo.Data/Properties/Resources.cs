using Brarovo.Framework.Localization;

namespace Brarovo.Data.Properties
{
    /// <summary>
    /// The localized strings of Brarovo.Data, read from its embedded resources (Resources.resx) in
    /// the application's language.
    /// </summary>
    public static class Resources
    {
        private static readonly Localizer Localizer =
            Localizer.Create("Resources.resx", "Brarovo.Data.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The string named <paramref name="name"/>; null when the resources hold none.
        /// </summary>
        public static string GetString(string name)
        {
            try
            {
                return Localizer.GetStringFromResources(name);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return null;
            }
        }

        public static string AgentMessageInvalidResultTypeObtained
        {
            get { return GetString("AgentMessageInvalidResultTypeObtained"); }
        }

        public static string AlposAf01DriverDescriptionFiscalRegister
        {
            get { return GetString("AlposAf01DriverDescriptionFiscalRegister"); }
        }

        public static string AlposAf01DriverName
        {
            get { return GetString("AlposAf01DriverName"); }
        }

        public static string ArtSoftFiscalRegisterDriverDescription
        {
            get { return GetString("ArtSoftFiscalRegisterDriverDescription"); }
        }

        public static string ArtSoftFiscalRegisterDriverName
        {
            get { return GetString("ArtSoftFiscalRegisterDriverName"); }
        }

        public static string AtolDriverDescriptionFiscalRegistrar
        {
            get { return GetString("AtolDriverDescriptionFiscalRegistrar"); }
        }

        public static string AtolDriverName
        {
            get { return GetString("AtolDriverName"); }
        }

        public static string AtolPrinterDriverDescription
        {
            get { return GetString("AtolPrinterDriverDescription"); }
        }

        public static string AtolPrinterName
        {
            get { return GetString("AtolPrinterName"); }
        }

        public static string AzimuthFnPrimDriverDescriptionFiscalRegister
        {
            get { return GetString("AzimuthFnPrimDriverDescriptionFiscalRegister"); }
        }

        public static string AzimuthFnPrimDriverName
        {
            get { return GetString("AzimuthFnPrimDriverName"); }
        }

        public static string AzimuthPrimDriverDescriptionFiscalRegistrar
        {
            get { return GetString("AzimuthPrimDriverDescriptionFiscalRegistrar"); }
        }

        public static string AzimuthPrimDriverName
        {
            get { return GetString("AzimuthPrimDriverName"); }
        }

        public static string BP21DriverDescription
        {
            get { return GetString("BP21DriverDescription"); }
        }

        public static string BP21DriverName
        {
            get { return GetString("BP21DriverName"); }
        }

        public static string BP41DriverDescription
        {
            get { return GetString("BP41DriverDescription"); }
        }

        public static string BP41DriverName
        {
            get { return GetString("BP41DriverName"); }
        }

        public static string BrioFisFm32DriverDescriptionFiscalRegister
        {
            get { return GetString("BrioFisFm32DriverDescriptionFiscalRegister"); }
        }

        public static string BrioFisFm32DriverName
        {
            get { return GetString("BrioFisFm32DriverName"); }
        }

        public static string BtpR580IIDriverDescription
        {
            get { return GetString("BtpR580IIDriverDescription"); }
        }

        public static string CASScaleDriverDescription
        {
            get { return GetString("CASScaleDriverDescription"); }
        }

        public static string CashRegisterArtSoftMaria
        {
            get { return GetString("CashRegisterArtSoftMaria"); }
        }

        public static string CashServerDriverName
        {
            get { return GetString("CashServerDriverName"); }
        }

        public static string CheckboxDriverDescription
        {
            get { return GetString("CheckboxDriverDescription"); }
        }

        public static string CheckboxDriverName
        {
            get { return GetString("CheckboxDriverName"); }
        }

        public static string CheckwayDriverDescription
        {
            get { return GetString("CheckwayDriverDescription"); }
        }

        public static string ChequePrinterStubExternalVirtualCashNonFiscal
        {
            get { return GetString("ChequePrinterStubExternalVirtualCashNonFiscal"); }
        }

        public static string ChequePrinterStubVirtualCashNonFiscal
        {
            get { return GetString("ChequePrinterStubVirtualCashNonFiscal"); }
        }

        /// <summary>
        /// The code page number line of a printer's settings; {0} is the code page.
        /// </summary>
        public static string CodePageNumberFormat
        {
            get { return GetString("CodePageNumberFormat"); }
        }

        public static string CitizenCTSxxxPrinterDriverDescription
        {
            get { return GetString("CitizenCTSxxxPrinterDriverDescription"); }
        }

        public static string CitizenCTSxxxPrinterName
        {
            get { return GetString("CitizenCTSxxxPrinterName"); }
        }

        public static string ComstarDriverDescription
        {
            get { return GetString("ComstarDriverDescription"); }
        }

        public static string CustomValue
        {
            get { return GetString("CustomValue"); }
        }

        public static string CustomerDisplayDriverDescription
        {
            get { return GetString("CustomerDisplayDriverDescription"); }
        }

        public static string DatecsDriverDescriptionFiscalRegistrar
        {
            get { return GetString("DatecsDriverDescriptionFiscalRegistrar"); }
        }

        public static string DatecsDriverName
        {
            get { return GetString("DatecsDriverName"); }
        }

        public static string DeliverySplitByCashRegistersNumberFormat
        {
            get { return GetString("DeliverySplitByCashRegistersNumberFormat"); }
        }

        public static string DeviceHierarchyBuildHierarchyWelcome
        {
            get { return GetString("DeviceHierarchyBuildHierarchyWelcome"); }
        }

        public static string DigiScaleDriverDescription
        {
            get { return GetString("DigiScaleDriverDescription"); }
        }

        public static string DiscountCardDriverName
        {
            get { return GetString("DiscountCardDriverName"); }
        }

        public static string EdelweissDriverName
        {
            get { return GetString("EdelweissDriverName"); }
        }

        public static string EmpirijaDriverDescriptionFiscalRegistrar
        {
            get { return GetString("EmpirijaDriverDescriptionFiscalRegistrar"); }
        }

        public static string EmpirijaDriverName
        {
            get { return GetString("EmpirijaDriverName"); }
        }

        public static string EpitomeDriverName
        {
            get { return GetString("EpitomeDriverName"); }
        }

        public static string EpsonT88DriverDescription
        {
            get { return GetString("EpsonT88DriverDescription"); }
        }

        public static string EpsonTMU220DriverDescription
        {
            get { return GetString("EpsonTMU220DriverDescription"); }
        }

        public static string EpsonTMU295DriverDescription
        {
            get { return GetString("EpsonTMU295DriverDescription"); }
        }

        public static string ErrorSignalBeep
        {
            get { return GetString("ErrorSignalBeep"); }
        }

        public static string EscPosPrinterDriverDescription
        {
            get { return GetString("EscPosPrinterDriverDescription"); }
        }

        public static string ExternalCashRegisterDriverName
        {
            get { return GetString("ExternalCashRegisterDriverName"); }
        }

        public static string ExternalScaleDriverName
        {
            get { return GetString("ExternalScaleDriverName"); }
        }

        public static string Graphic_Gs_28_L
        {
            get { return GetString("Graphic_Gs_28_L"); }
        }

        public static string Graphic_Gs_v_0
        {
            get { return GetString("Graphic_Gs_v_0"); }
        }

        public static string HoistDriverName
        {
            get { return GetString("HoistDriverName"); }
        }

        public static string HrsDriverDescriptionFiscalRegister
        {
            get { return GetString("HrsDriverDescriptionFiscalRegister"); }
        }

        public static string HrsDriverName
        {
            get { return GetString("HrsDriverName"); }
        }

        public static string IcsDriverDescriptionFiscalRegistrar
        {
            get { return GetString("IcsDriverDescriptionFiscalRegistrar"); }
        }

        public static string IcsDriverName
        {
            get { return GetString("IcsDriverName"); }
        }

        public static string IksSpsDriverDescriptionFiscalRegister
        {
            get { return GetString("IksSpsDriverDescriptionFiscalRegister"); }
        }

        public static string IksSpsDriverName
        {
            get { return GetString("IksSpsDriverName"); }
        }

        public static string InternalBeeper
        {
            get { return GetString("InternalBeeper"); }
        }

        public static string InternalCashDrawerName
        {
            get { return GetString("InternalCashDrawerName"); }
        }

        public static string LuckyTicketDriverName
        {
            get { return GetString("LuckyTicketDriverName"); }
        }

        public static string Maria301DriverDescriptionFiscalRegistrar
        {
            get { return GetString("Maria301DriverDescriptionFiscalRegistrar"); }
        }

        public static string Maria301DriverName
        {
            get { return GetString("Maria301DriverName"); }
        }

        public static string MassaScaleDriverDescription
        {
            get { return GetString("MassaScaleDriverDescription"); }
        }

        public static string MassaScaleDriverName
        {
            get { return GetString("MassaScaleDriverName"); }
        }

        public static string Mercury130DriverDescriptionFiscalRegistrar
        {
            get { return GetString("Mercury130DriverDescriptionFiscalRegistrar"); }
        }

        public static string Mercury130DriverName
        {
            get { return GetString("Mercury130DriverName"); }
        }

        public static string MercuryDriverDescriptionFiscalRegistrar
        {
            get { return GetString("MercuryDriverDescriptionFiscalRegistrar"); }
        }

        public static string MercuryDriverName
        {
            get { return GetString("MercuryDriverName"); }
        }

        public static string MstarTKDriverDescriptionFiscalRegistrar
        {
            get { return GetString("MstarTKDriverDescriptionFiscalRegistrar"); }
        }

        public static string MstarTKDriverName
        {
            get { return GetString("MstarTKDriverName"); }
        }

        public static string NciEcrScaleDriverDescription
        {
            get { return GetString("NciEcrScaleDriverDescription"); }
        }

        public static string NciEcrScaleDriverName
        {
            get { return GetString("NciEcrScaleDriverName"); }
        }

        public static string NullDriverDescription
        {
            get { return GetString("NullDriverDescription"); }
        }

        public static string OPOSCashDrawerDriverDescription
        {
            get { return GetString("OPOSCashDrawerDriverDescription"); }
        }

        public static string OPOSCashDrawerDriverName
        {
            get { return GetString("OPOSCashDrawerDriverName"); }
        }

        public static string OPOSPrinterDriverOPOSPrinter
        {
            get { return GetString("OPOSPrinterDriverOPOSPrinter"); }
        }

        public static string OPOSRegisterDriverDescriptionFiscalRegistrar
        {
            get { return GetString("OPOSRegisterDriverDescriptionFiscalRegistrar"); }
        }

        public static string OPOSRegisterDriverName
        {
            get { return GetString("OPOSRegisterDriverName"); }
        }

        public static string PetrolControllerDriverDescription
        {
            get { return GetString("PetrolControllerDriverDescription"); }
        }

        public static string PetrolControllerDriverName
        {
            get { return GetString("PetrolControllerDriverName"); }
        }

        public static string PetrolLevelGaugeDriverDescription
        {
            get { return GetString("PetrolLevelGaugeDriverDescription"); }
        }

        public static string PetrolLevelGaugeDriverName
        {
            get { return GetString("PetrolLevelGaugeDriverName"); }
        }

        public static string PilotFP410KDriverDescriptionFiscalRegistrar
        {
            get { return GetString("PilotFP410KDriverDescriptionFiscalRegistrar"); }
        }

        public static string PilotFP410KDriverName
        {
            get { return GetString("PilotFP410KDriverName"); }
        }

        public static string PiritDriverDescriptionFiscalRegister
        {
            get { return GetString("PiritDriverDescriptionFiscalRegister"); }
        }

        public static string PiritDriverName
        {
            get { return GetString("PiritDriverName"); }
        }

        public static string PiritFnDriverDescriptionFiscalRegister
        {
            get { return GetString("PiritFnDriverDescriptionFiscalRegister"); }
        }

        public static string PiritFnDriverName
        {
            get { return GetString("PiritFnDriverName"); }
        }

        public static string PosiflexDriverDescription
        {
            get { return GetString("PosiflexDriverDescription"); }
        }

        public static string PosnetDriverDescriptionFiscalRegister
        {
            get { return GetString("PosnetDriverDescriptionFiscalRegister"); }
        }

        public static string PosnetDriverName
        {
            get { return GetString("PosnetDriverName"); }
        }

        public static string PosnetThermalDriverDescriptionFiscalRegister
        {
            get { return GetString("PosnetThermalDriverDescriptionFiscalRegister"); }
        }

        public static string PosnetThermalDriverName
        {
            get { return GetString("PosnetThermalDriverName"); }
        }

        public static string PowerDeviceDriverDescription
        {
            get { return GetString("PowerDeviceDriverDescription"); }
        }

        public static string PowerDeviceDriverName
        {
            get { return GetString("PowerDeviceDriverName"); }
        }

        public static string PrimFRDriverDescriptionFiscalRegistrar
        {
            get { return GetString("PrimFRDriverDescriptionFiscalRegistrar"); }
        }

        public static string PrimFRDriverName
        {
            get { return GetString("PrimFRDriverName"); }
        }

        public static string PrinterExternalPort
        {
            get { return GetString("PrinterExternalPort"); }
        }

        public static string PrinterExternalPort0
        {
            get { return GetString("PrinterExternalPort0"); }
        }

        public static string PrinterExternalPort1
        {
            get { return GetString("PrinterExternalPort1"); }
        }

        public static string PulsarDriverName
        {
            get { return GetString("PulsarDriverName"); }
        }

        public static string SMxxxDriverDescription
        {
            get { return GetString("SMxxxDriverDescription"); }
        }

        public static string SMxxxDriverName
        {
            get { return GetString("SMxxxDriverName"); }
        }

        public static string SP298DriverDescription
        {
            get { return GetString("SP298DriverDescription"); }
        }

        public static string SP298DriverName
        {
            get { return GetString("SP298DriverName"); }
        }

        public static string SPrintTM200DriverDescription
        {
            get { return GetString("SPrintTM200DriverDescription"); }
        }

        public static string SPrintTM200SimpleDriverDescription
        {
            get { return GetString("SPrintTM200SimpleDriverDescription"); }
        }

        public static string SPxxxDriverDescription
        {
            get { return GetString("SPxxxDriverDescription"); }
        }

        public static string SPxxxDriverName
        {
            get { return GetString("SPxxxDriverName"); }
        }

        public static string ShortSignalBeep
        {
            get { return GetString("ShortSignalBeep"); }
        }

        public static string Shtrih600DriverDescription
        {
            get { return GetString("Shtrih600DriverDescription"); }
        }

        public static string Shtrih600DriverName
        {
            get { return GetString("Shtrih600DriverName"); }
        }

        public static string Shtrih700DriverDescription
        {
            get { return GetString("Shtrih700DriverDescription"); }
        }

        public static string Shtrih700DriverName
        {
            get { return GetString("Shtrih700DriverName"); }
        }

        public static string ShtrihFRFDriverDescriptionFiscalRegistrar
        {
            get { return GetString("ShtrihFRFDriverDescriptionFiscalRegistrar"); }
        }

        public static string ShtrihFRFDriverName
        {
            get { return GetString("ShtrihFRFDriverName"); }
        }

        public static string ShtrihMDriverDescriptionFiscalRegistrar
        {
            get { return GetString("ShtrihMDriverDescriptionFiscalRegistrar"); }
        }

        public static string ShtrihMDriverName
        {
            get { return GetString("ShtrihMDriverName"); }
        }

        public static string ShtrihPrintScaleDriverDescription
        {
            get { return GetString("ShtrihPrintScaleDriverDescription"); }
        }

        public static string ShtrihPrintScaleDriverName
        {
            get { return GetString("ShtrihPrintScaleDriverName"); }
        }

        public static string ShtrihScaleDriverDescription
        {
            get { return GetString("ShtrihScaleDriverDescription"); }
        }

        public static string ShtrihScaleDriverName
        {
            get { return GetString("ShtrihScaleDriverName"); }
        }

        public static string SmartSaleDriverName
        {
            get { return GetString("SmartSaleDriverName"); }
        }

        public static string SparkDriverDescriptionFiscalRegistrar
        {
            get { return GetString("SparkDriverDescriptionFiscalRegistrar"); }
        }

        public static string SparkDriverName
        {
            get { return GetString("SparkDriverName"); }
        }

        public static string SparkFnDriverDescriptionFiscalRegistrar
        {
            get { return GetString("SparkFnDriverDescriptionFiscalRegistrar"); }
        }

        public static string SparkFnDriverName
        {
            get { return GetString("SparkFnDriverName"); }
        }

        public static string StartSignalBeep
        {
            get { return GetString("StartSignalBeep"); }
        }

        public static string TSPxxxDriverDescription
        {
            get { return GetString("TSPxxxDriverDescription"); }
        }

        public static string TSPxxxDriverName
        {
            get { return GetString("TSPxxxDriverName"); }
        }

        public static string TrposDriverName
        {
            get { return GetString("TrposDriverName"); }
        }

        public static string TsplDriverDescription
        {
            get { return GetString("TsplDriverDescription"); }
        }

        public static string TsplDriverName
        {
            get { return GetString("TsplDriverName"); }
        }

        public static string UnisystemDriverDescriptionFiscalRegistrarMIHI
        {
            get { return GetString("UnisystemDriverDescriptionFiscalRegistrarMIHI"); }
        }

        public static string UnisystemDriverNameMIHI
        {
            get { return GetString("UnisystemDriverNameMIHI"); }
        }

        public static string UsePrinterCodepage
        {
            get { return GetString("UsePrinterCodepage"); }
        }

        public static string WeldelixDriverName
        {
            get { return GetString("WeldelixDriverName"); }
        }

        public static string WindowsPrinterDriverDescription
        {
            get { return GetString("WindowsPrinterDriverDescription"); }
        }

        public static string ZebraEplDriverDescription
        {
            get { return GetString("ZebraEplDriverDescription"); }
        }

        public static string ZebraEplDriverName
        {
            get { return GetString("ZebraEplDriverName"); }
        }

        public static string ZenlarexDriverDescription
        {
            get { return GetString("ZenlarexDriverDescription"); }
        }

        public static string ZenlarexDriverName
        {
            get { return GetString("ZenlarexDriverName"); }
        }

        public static string Zpl2DriverDescription
        {
            get { return GetString("Zpl2DriverDescription"); }
        }

        public static string Zpl2DriverName
        {
            get { return GetString("Zpl2DriverName"); }
        }

        public static string KladrNewStreetForSynchronizedCityWarning
        {
            get { return GetString("KladrNewStreetForSynchronizedCityWarning"); }
        }

        // The delivery delay prediction texts (009 DeliveryEditController); Resources.resx holds none of them.
        public static string DeliveryDelayPrediction => GetString("DeliveryDelayPrediction");
        public static string DeliveryDelayPredictionMessageFormat => GetString("DeliveryDelayPredictionMessageFormat");
        public static string DeliveryDelayPredictionMsgFormat => GetString("DeliveryDelayPredictionMsgFormat");
        public static string DeliveryPredictionDateFormat => GetString("DeliveryPredictionDateFormat");
        public static string ChangeDeliveryTime => GetString("ChangeDeliveryTime");
        public static string IgnorePrediction => GetString("IgnorePrediction");
        public static string CloseWithoutSave => GetString("CloseWithoutSave");
    }
}
