/*
 * A cash register's settings on the cash server. ConvertFrom fills them from the office-server
 * Brarovo.Data.CashRegister, and ConvertTo rebuilds that form from the same fields. ConvertFrom
 * first reads the inherited agent-device fields and copies the scalar settings. It then wraps the
 * payment and tax mappings and the cash drawers in cash-server types, and derives the emulation
 * flags and the virtual cheque printer from the driver. Apart from SerialNumber and RuntimeInfo,
 * every property is read-only from outside, so ConvertFrom is how the settings change. The OFD
 * properties classify the stored protocol version string by exact comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.XmlSerialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.PrintingData;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using CashDrawerHolder = Brarovo.CashServer.Data.Entities.CashServerEntities.CashDrawerHolder;
using TaxCategoryToTaxItemMapping = Brarovo.CashServer.Data.Entities.CashServerEntities.TaxCategoryToTaxItemMapping;
using CashRegisterRuntimeInfo = Brarovo.CashServer.Services.Data.Device.CashRegisterRuntimeInfo;

namespace Brarovo.CashServer.Data
{
    public sealed class CashRegister: PrintingAgentDevice, IRmsAssignable<Brarovo.Data.CashRegister>, IRmsCompatible<Brarovo.Data.CashRegister>, ICashRegister, IPrintingDevice
    {
        private LocalizableString name;
        private int number;
        private int charCount;
        [DontSerializeIfDefaultValue]
        private bool fullCheque;
        [DontSerializeIfDefaultValue]
        private bool printChange;
        [DontSerializeIfDefaultValue]
        private bool printNds;
        [DontSerializeIfDefaultValue]
        private bool checkCashDrawer;
        [DefaultCollectionItemType(typeof(CashDrawerHolder))]
        private readonly List<ICashDrawerHolder> cashDrawers = new List<ICashDrawerHolder>();
        public string SerialNumber { get; set; }
        
        [DefaultType(typeof(Printer))]
        private IPrintingDevice virtualChequePrinter;
        [DontSerializeIfDefaultValue]
        private bool emulateDayShift;
        [DontSerializeIfDefaultValue]
        private bool emulateFiscalCheques;
        [DontSerializeIfDefaultValue]
        private bool emulateFiscalReports;

        [DontSerializeIfDefaultValue]
        private CashRegisterCloseEncashmentSetup closeEncashmentSetup;
        [DontSerializeIfDefaultValue]
        private bool printOrderNumber;

        [DontSerializeIfDefaultValue]
        private bool useCustomerDisplay;

        private InternalCustomerDisplaySettings customerDisplaySettings;

        private string ofdProtocolVersion;

        /// <summary>
        /// Both mapping lists start out empty, so a register never loaded through ConvertFrom
        /// converts with no mappings. ConvertFrom replaces them with new lists.
        /// </summary>
        private IReadOnlyList<PaymentTypeToRegisterIdMapping> paymentTypeToRegisterIdMappings = Array.Empty<PaymentTypeToRegisterIdMapping>();
        private IReadOnlyList<TaxCategoryToTaxItemMapping> taxCategoryToTaxItemMapping = Array.Empty<TaxCategoryToTaxItemMapping>();
        
        public string Name
        {
            get { return name.Value; }
        }

        public int Number
        {
            get { return number; }
        }

        public int CharCount
        {
            get { return charCount; }
        }

        public bool FullCheque
        {
            get { return fullCheque; }
        }

        public bool PrintChange
        {
            get { return printChange; }
        }

        public bool PrintNds
        {
            get { return printNds; }
        }

        public bool CheckCashDrawer
        {
            get { return checkCashDrawer; }
        }

        /// <summary>
        /// Returns the list instance itself, not a copy, so changes made by callers show up in this
        /// register and in ConvertTo.
        /// </summary>
        public List<ICashDrawerHolder> CashDrawers
        {
            get { return cashDrawers; }
        }

        public IPrintingDevice VirtualChequePrinter
        {
            get { return virtualChequePrinter.NotDeleted(); }
        }
        
        public bool EmulateDayShift
        {
            get { return emulateDayShift; }
        }

        public bool EmulateFiscalCheques
        {
            get { return emulateFiscalCheques; }
        }

        public bool EmulateFiscalReports
        {
            get { return emulateFiscalReports; }
        }

        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup
        {
            get { return closeEncashmentSetup; }
        }

        public bool PrintOrderNumber
        {
            get { return printOrderNumber; }
        }

        public bool UseCustomerDisplay
        {
            get { return useCustomerDisplay; }
        }

        public IReadOnlyList<IPaymentTypeToRegisterIdMapping> PaymentTypeToRegisterIdMappings => paymentTypeToRegisterIdMappings;

        public IReadOnlyList<ITaxCategoryToTaxItemMapping> TaxCategoryToTaxItemMapping => taxCategoryToTaxItemMapping;

        /// <summary>
        /// string.Equals here is an exact ordinal comparison, so null, "1.10" or " 1.1" all give
        /// false. Example: "1.1" makes IsOfdSupported and IsOfdVersion11OrHigher true and
        /// IsOfdVersion12OrHigher false.
        /// </summary>
        public bool IsOfdSupported => string.Equals(ofdProtocolVersion, "1.0") ||
                                      string.Equals(ofdProtocolVersion, "1.05") ||
                                      string.Equals(ofdProtocolVersion, "1.1") ||
                                      string.Equals(ofdProtocolVersion, "1.2");

        [Obsolete]
        public bool IsOfdVersionHigher10 => string.Equals(ofdProtocolVersion, "1.05") ||
                                            string.Equals(ofdProtocolVersion, "1.1") ||
                                            string.Equals(ofdProtocolVersion, "1.2");

        public bool IsOfdVersion11OrHigher => string.Equals(ofdProtocolVersion, "1.1") ||
                                              string.Equals(ofdProtocolVersion, "1.2");

        public bool IsOfdVersion12OrHigher => string.Equals(ofdProtocolVersion, "1.2");

        /// <summary>
        /// Matches a non-numeric value outside the list above, so whenever this is true,
        /// IsOfdSupported and the numeric version checks are all false.
        /// </summary>
        public bool IsOfdVersionWebkassa => string.Equals(ofdProtocolVersion, "webkassa.kz");

        private SettlementPlace commonSettlementPlace;

        private SettlementPlace deliveryByCourierSettlementPlace;

        private ICashRegisterRuntimeInfo runtimeInfo;

        public SettlementPlace CommonSettlementPlace => commonSettlementPlace;

        public SettlementPlace DeliveryByCourierSettlementPlace => deliveryByCourierSettlementPlace;

        /// <summary>
        /// Besides SerialNumber, this is the only property with a public setter. ConvertTo copies
        /// whatever it holds at the moment of the call.
        /// </summary>
        public ICashRegisterRuntimeInfo RuntimeInfo
        {
            get => runtimeInfo;
            set => runtimeInfo = value;
        }

        /// <summary>
        /// Builds the office-server form: the base helper creates the object with the common
        /// agent-device fields, and the rest come from this object's fields. The emulation flags
        /// and the virtual cheque printer are not written; ConvertFrom derives them from the driver
        /// instead.
        /// </summary>
        public Brarovo.Data.CashRegister ConvertTo()
        {
            var cr = CreateAgentDeviceWithCommonFields<Brarovo.Data.CashRegister>();
            cr.Name = new LocalizableValue(Name);
            cr.Number = number;
            cr.CharCount = charCount;
            cr.FullCheque = fullCheque;
            cr.SerialNumber = SerialNumber;
            cr.PrintChange = printChange;
            cr.PrintNds = printNds;
            cr.CheckCashDrawer = checkCashDrawer;
            cr.CloseEncashmentSetup = closeEncashmentSetup;
            cr.PrintOrderNumber = printOrderNumber;
            cr.UseCustomerDisplay = useCustomerDisplay;
            cr.CustomerDisplaySettings = customerDisplaySettings;
            cr.OfdProtocolVersion = ofdProtocolVersion;

            cr.CommonSettlementPlace = CommonSettlementPlace;
            cr.DeliveryByCourierSettlementPlace = DeliveryByCourierSettlementPlace;
            
            // Rank is always kept. A drawer whose device does not implement
            // IRmsCompatible<CashDrawerDevice>, or is null, yields a holder with a null
            // CashDrawerDevice.
            foreach (var cashDrawer in cashDrawers)
            {
                cr.CashDrawers.Add(
                    new Brarovo.Data.CashDrawerHolder
                    {
                        Rank = cashDrawer.Rank,
                        CashDrawerDevice = (cashDrawer.CashDrawer as IRmsCompatible<Brarovo.Data.CashDrawerDevice>)?.ConvertTo()
                    });
            }
            
            if (paymentTypeToRegisterIdMappings != null)
            {
                cr.PaymentTypeToRegisterIdMappings.AddRange(paymentTypeToRegisterIdMappings.Select(paymentTypeToRegisterIdMapping => paymentTypeToRegisterIdMapping.ConvertTo()));
            }

            if (taxCategoryToTaxItemMapping != null)
            {
                cr.TaxCategoryToTaxItemMapping.AddRange(taxCategoryToTaxItemMapping.Select(mapping => mapping.ConvertTo()));
            }

            // Only this driver type is converted here; for any other driver, cr.Driver keeps
            // whatever the base helper set.
            if (Driver is CashServerExternalCashRegisterDriver driver)
            {
                cr.Driver = driver.ConvertTo();
            }

            // Copies the five runtime values into a new object of the office-server type; a
            // missing runtime info stays null.
            cr.RuntimeInfo = runtimeInfo == null
                ? null
                : new Brarovo.Data.CashRegisterRuntimeInfo(
                    runtimeInfo.SerialNumber,
                    runtimeInfo.RegistrationNumber,
                    runtimeInfo.FiscalModuleSerialNumber,
                    runtimeInfo.FiscalModuleActivationDate,
                    runtimeInfo.FiscalModuleExpirationDate);

            return cr;
        }

        /// <summary>
        /// Loads every setting from the office-server register. The steps that read Driver come
        /// after ReadAgentDeviceFields. InitPrintParams runs after charCount is assigned, so it
        /// receives the new char count.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.CashRegister source, IDeserializationContext cache)
        {
            ReadAgentDeviceFields(source, cache);
            name = LocalizableString.FromLocalizableValue(source.Name);
            number = source.Number;
            charCount = source.CharCount;
            fullCheque = source.FullCheque;
            SerialNumber = source.SerialNumber;
            printChange = source.PrintChange;
            printNds = source.PrintNds;
            checkCashDrawer = source.CheckCashDrawer;
            closeEncashmentSetup = source.CloseEncashmentSetup;
            printOrderNumber = source.PrintOrderNumber;
            useCustomerDisplay = source.UseCustomerDisplay;
            customerDisplaySettings = source.CustomerDisplaySettings;
            ofdProtocolVersion = source.OfdProtocolVersion;
            virtualChequePrinter = GetVirtualChequePrintingDevice(Driver, cache);
            // ToList builds the wrapped mappings once here, so later reads of the properties don't
            // rerun the constructors.
            paymentTypeToRegisterIdMappings =
                source.PaymentTypeToRegisterIdMappings.Select(pts => new PaymentTypeToRegisterIdMapping(pts, cache)).ToList();
            taxCategoryToTaxItemMapping =
                source.TaxCategoryToTaxItemMapping.Select(tcm => new TaxCategoryToTaxItemMapping(tcm)).ToList();

            // All three flags are false unless the driver is a CashServerDriverSub; in that case
            // they copy its values.
            var driver = Driver as CashServerDriverSub;
            emulateDayShift = driver != null && driver.EmulateDayShift;
            emulateFiscalCheques = driver != null && driver.EmulateFiscalCheques;
            emulateFiscalReports = driver != null && driver.EmulateFiscalReports;

            // Uses the source's driver, not this object's Driver. A source driver that is not a
            // PrinterDriver skips the call.
            var printerDriver = source.Driver as PrinterDriver;
            printerDriver?.InitPrintParams(source.Settings, charCount);

            // Each holder is built with this register passed in. The readonly list is filled in
            // place, so the instance exposed by CashDrawers stays the same object.
            cashDrawers.Set
                      <ICashDrawerHolder, CashDrawerHolder>(
                          from cashDrawer in source.CashDrawers
                          select new CashDrawerHolder(cashDrawer, this, cache));
            
            commonSettlementPlace = source.CommonSettlementPlace;
            deliveryByCourierSettlementPlace = source.DeliveryByCourierSettlementPlace;
            runtimeInfo = source.RuntimeInfo == null
                ? null
                : new CashRegisterRuntimeInfo(
                    source.RuntimeInfo.SerialNumber,
                    source.RuntimeInfo.RegistrationNumber,
                    source.RuntimeInfo.FiscalModuleSerialNumber,
                    source.RuntimeInfo.FiscalModuleActivationDate,
                    source.RuntimeInfo.FiscalModuleExpirationDate);
        }

        /// <summary>
        /// Explicit IPrintingDevice implementation that returns the full register form, so a
        /// register handled as a printing device converts with all its settings.
        /// </summary>
        Brarovo.Data.IPrinterDevice IPrintingDevice.ConvertTo()
        {
            return ConvertTo();
        }

        /// <summary>
        /// CashServerDriverSub is checked first, so a driver that passes both tests uses its own
        /// PrintingDevice. A virtual driver's printer is resolved through the deserialization
        /// context. Any other driver, including null, gives null.
        /// </summary>
        private static IPrintingDevice GetVirtualChequePrintingDevice(AgentDriver driver, IDeserializationContext cache)
        {
            if (driver is CashServerDriverSub cashServerDriverSub)
            {
                return cashServerDriverSub.PrintingDevice;
            }
            if (driver is IVirtualCashRegisterDriver virtualCashRegisterDriver)
            {
                return GetPrintingDeviceFor(virtualCashRegisterDriver.PrinterDevice, cache);
            }
            return null;
        }

        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
