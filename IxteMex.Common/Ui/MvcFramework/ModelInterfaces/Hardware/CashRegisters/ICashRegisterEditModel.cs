/*
 * Settings contract for a cash register editor, plus the enums it uses for the settings section,
 * port type, encashment closing, courier settlement and cash drawer port. ICashRegisterEditModel
 * extends IDeviceItemModel and IDisposable and exposes the Data.CashRegister device read-only. It
 * pairs many settable values with settable Visible or Enabled flags and with read-only validity
 * flags.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Data = Brarovo.Data;

    /// <summary>
    /// Members get implicit values starting at 0, so Main is the default, and inserting a member
    /// shifts the numbers of every member after it wherever these values are stored as integers.
    /// </summary>
    public enum CashRegisterSettingsType
    {
        Main,

        Additional,

        PaymentTypes,

        TaxTypes,

        Information
    }

    /// <summary>
    /// Cr1 is 0 and the default; the enum shares its name with the CashDrawerCrPort property of the
    /// model.
    /// </summary>
    public enum CashDrawerCrPort
    {
        Cr1,

        Cr2
    }

    public enum CashRegisterPortType
    {
        Com,

        Tcpip
    }

    public enum CashRegisterCloseEncashmentSetup
    {
        Partial,

        FullAndPayIn,

        AutoAndPayIn
    }

    /// <summary>
    /// CourierSettlementAddress and CourierSettlementPlace both use this type, and each defaults to
    /// FromCashRegister.
    /// </summary>
    public enum CourierSettlementType
    {
        FromCashRegister,

        ActualAddress
    }

    public interface ICashRegisterEditModel : IDisposable, IDeviceItemModel
    {
        string Name { get; set; }

        bool Autorun { get; set; }

        Data.CashRegister Device { get; }

        List<Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings.CustomSetting> CustomSettings { get; set; }

        /// <summary>
        /// The two data source lists are settable, while PaymentTypeRegisters and
        /// TaxCategoryRegisters are read-only, so callers can replace the former outright but can
        /// change the latter only through their IList members.
        /// </summary>
        IList<PaymentTypeWithRegister> PaymentTypeDataSourceItems { get; set; }

        IList<TaxWithRegister> TaxCategoryDataSourceItems { get; set; }

        IList<PaymentTypeRegister> PaymentTypeRegisters { get; }

        IList<Data.FiscalRegisterTaxItem> TaxCategoryRegisters { get; }

        CashRegisterSettingsType SettingsType { get; set; }

        CashRegisterPortType PortType { get; set; }

        int PortNumber { get; set; }

        int BaudRate { get; set; }

        string HostAddress { get; set; }

        int HostPort { get; set; }

        string OposName { get; set; }

        int CashNumber { get; set; }

        OfdVersion OfdVersion { get; set; }

        CashRegisterModelInfo ModelInfo { get; set; }

        CashDrawerOptions CashDrawerOptions { get; set; }

        bool PrintFullCheque { get; set; }

        bool PrintVat { get; set; }

        bool PrintOrderNumber { get; set; }

        bool SlipDocument { get; set; }

        string Password { get; set; }

        bool CustomerDisplay { get; set; }

        string CustomerDisplayIdleText { get; set; }

        int CustomerDisplayChars { get; set; }

        int CustomerDisplayRows { get; set; }

        int ChequeTextChars { get; set; }

        /// <summary>
        /// The bounds for ChequeTextChars are settable members of the model rather than constants.
        /// </summary>
        int ChequeTextCharsMinValue { get; set; }

        int ChequeTextCharsMaxValue { get; set; }

        int ChequeTextAttributes { get; set; }

        bool ChequeTextPrintChange { get; set; }

        CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        string PickupDeliveryAddress { get; set; }

        string PickupDeliveryPlace { get; set; }

        CourierSettlementType CourierSettlementAddress { get; set; }

        CourierSettlementType CourierSettlementPlace { get; set; }

        RestaurantPrintOption RestaurantPrintOption { get; set; }

        CashDrawerCrPort CashDrawerCrPort { get; set; }

        int CashDrawerComPort { get; set; }

        int CashDrawer { get; set; }

        bool CashDrawerDenyIfOpen { get; set; }

        string CodePage { get; set; }

        string PrepayRegisterId { get; set; }

        TaxationSystem TaxationSystem { get; set; }

        UploadScheme UploadScheme { get; set; }

        /// <summary>
        /// Each of these lists holds the type of one single-value member: OfdVersion, ModelInfo and
        /// CashDrawerOptions.
        /// </summary>
        IReadOnlyList<OfdVersion> OfdAvailableVersions { get; set; }

        IReadOnlyList<CashRegisterModelInfo> Models { get; set; }

        IReadOnlyList<CashDrawerOptions> CashDrawerOptionsMap { get; set; }

        /// <summary>
        /// The same Data.CashDrawerHolder collection type is used by IManageCashDrawersModel,
        /// INullCashRegisterEditModel and IVirtualCashRegisterEditModel.
        /// </summary>
        ObservableCollection<Data.CashDrawerHolder> CashDrawers { get; set; }

        /// <summary>
        /// Every Visible and Enabled flag is a plain settable bool, and nothing in the interface
        /// ties them to PortType, ModelInfo or each other, so whatever code decides them has to set
        /// them itself.
        /// </summary>
        bool PortTypeVisible { get; set; }

        bool PortTypeComEnabled { get; set; }

        bool PortTypeTcpipEnabled { get; set; }

        bool PortNumberVisible { get; set; }

        bool BaudRateVisible { get; set; }

        bool HostAddressVisible { get; set; }

        bool HostPortVisible { get; set; }

        bool OposNameVisible { get; set; }

        bool CashNumberVisible { get; set; }

        bool OfdVersionVisible { get; set; }

        bool OfdVersionEnabled { get; set; }

        bool PrintFullChequeVisible { get; set; }

        bool PrintFullChequeEnabled { get; set; }

        bool PrintVatVisible { get; set; }

        bool PrintVatEnabled { get; set; }

        bool PrintOrderNumberVisible { get; set; }

        bool SlipDocumentVisible { get; set; }

        bool ModelNameVisible { get; set; }

        bool PasswordVisible { get; set; }

        bool ChequeTextCharsVisible { get; set; }

        bool ChequeTextAttributesVisible { get; set; }

        bool CashDrawerOptionsVisible { get; set; }

        bool CashDrawerCrPortVisible { get; set; }

        bool RestaurantPrintOptionVisible { get; set; }

        bool PrepayRegisterIdVisible { get; set; }

        bool CashDrawerComPortVisible { get; set; }

        bool ChequeTextPrintChangeVisible { get; set; }

        bool CustomerDisplayVisible { get; set; }

        bool CodePageVisible { get; set; }

        bool TaxationSystemVisible { get; set; }

        bool UploadSchemeVisible { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        /// <summary>
        /// The validity flags are read-only; IsValidInput stands beside the three specific checks,
        /// and their relation is left to the implementation.
        /// </summary>
        bool IsValidName { get; }

        bool IsValidHostAddress { get; }

        bool IsValidCashNumber { get; }

        bool IsValidInput { get; }

        /// <summary>
        /// Save takes no argument and returns nothing, so the call itself reports neither success
        /// nor failure.
        /// </summary>
        void Save();
    }
}
