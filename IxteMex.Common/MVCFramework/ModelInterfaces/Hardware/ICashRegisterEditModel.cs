/*
 * Describes the model behind a cash register settings form, grouped into several kinds of member.
 * Editable data is tied to the device, and plain values are bound to the form's controls. Boolean
 * flags show, hide, enable or disable those controls, get-only properties report validity, and
 * Save persists the result. The IReadOnlyList properties OfdAvailableVersions, Models and
 * CashDrawerOptionsMap have the element types of the single selections OfdVersion, ModelInfo and
 * CashDrawerOptions. The model is IDisposable, so whoever creates it must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CustomSettings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
    public interface ICashRegisterEditModel : IDisposable, IDeviceItemModel
    {
        #region editable properties

        string Name { get; set; }

        bool Autorun { get; set; }

        /// <summary>
        /// Get-only, unlike the surrounding editable properties, so the device instance cannot be
        /// replaced through this interface.
        /// </summary>
        CashRegister Device { get; }

        DeviceSettings Settings { get; set; }

        List<CustomSetting> CustomSettings { get; set; }

        IList<PaymentTypeWithRegister> PaymentTypeDataSourceItems { get; set; }

        IList<TaxWithRegister> TaxCategoryDataSourceItems { get; set; }

        /// <summary>
        /// Get-only lists: callers can change their contents but cannot replace the list instances,
        /// unlike the settable data source lists above.
        /// </summary>
        IList<PaymentTypeRegister> PaymentTypeRegisters { get; }

        IList<FiscalRegisterTaxItem> TaxCategoryRegisters { get; }

        #endregion

        #region visible properties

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
        /// Lower and upper bounds that go with ChequeTextChars; both are settable, so the allowed
        /// range is not fixed by this interface.
        /// </summary>
        int ChequeTextCharsMinValue { get; set; }

        int ChequeTextCharsMaxValue { get; set; }

        int ChequeTextAttributes { get; set; }

        bool ChequeTextPrintChange { get; set; }

        CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        string PickupDeliveryAddress { get; set; }

        string PickupDeliveryPlace { get; set; }

        /// <summary>
        /// Address and place both use CourierSettlementType, so each can be FromCashRegister or
        /// ActualAddress independently of the other.
        /// </summary>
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
        /// Its elements are OfdVersion instances, and that class provides fixed lists such as
        /// Version105OrLess or Version120OrLessOfd that can be assigned here.
        /// </summary>
        IReadOnlyList<OfdVersion> OfdAvailableVersions { get; set; }

        IReadOnlyList<CashRegisterModelInfo> Models { get; set; }

        IReadOnlyList<CashDrawerOptions> CashDrawerOptionsMap { get; set; }

        /// <summary>
        /// An ObservableCollection, so bound views see each drawer added or removed without the
        /// property being set again.
        /// </summary>
        ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }

        #endregion

        #region visibility controllers

        bool PortTypeVisible { get; set; }

        /// <summary>
        /// Enable the Com and Tcpip choices of PortType separately, so one port type can be offered
        /// while the other is greyed out.
        /// </summary>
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

        #endregion

        #region validity checker

        bool IsValidName { get; }

        bool IsValidHostAddress { get; }

        bool IsValidCashNumber { get; }

        /// <summary>
        /// Declared with new, so it hides the IsValidInput inherited from IDeviceItemModel; code
        /// holding the base interface reads that member, which an implementation may answer
        /// differently.
        /// </summary>
        new bool IsValidInput { get; }

        #endregion

        #region public methods to save the new register or overwrite the existing one

        void Save();

        #endregion

    }
}
