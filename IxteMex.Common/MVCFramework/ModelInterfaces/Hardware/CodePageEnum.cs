namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
    /// <summary>
    /// Cash drawer port on the register itself, as opposed to CashDrawerComPort.
    /// </summary>
    public enum CashDrawerCrPort
    {
        Cr1,
        Cr2
    }

    public enum CashRegisterCloseEncashmentSetup
    {
        Partial,
        FullAndPayIn,
        AutoAndPayIn
    }

    public enum CashRegisterPortType
    {
        Com,
        Tcpip
    }

    public enum CashRegisterSettingsType
    {
        Main,
        Additional,
        PaymentTypes,
        TaxTypes,
        Information
    }

    public enum CourierSettlementType
    {
        FromCashRegister,
        ActualAddress
    }

    /// <summary>
    /// Mirrors Brarovo.Data.RestaurantPrintOption; ConvertToBrarovo must gain a case for each new
    /// value.
    /// </summary>
    public enum RestaurantPrintOption
    {
        None,
        Tape,
        TapeAndCr,
    }

    /// <summary>
    /// Mirrors Brarovo.Data.TaxationSystem; both conversion methods must be updated for each new
    /// value.
    /// </summary>
    public enum TaxationSystem
    {
        Common,
        Simplified1,
        Simplified2,
        SingleTaxOnImputedIncome,
        SingleAgriculturalTax,
        Patent
    }

    public enum UploadScheme
    {
        MainCash,
        FirstTerminal
    }
}
