using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface ICashRegisterInfo : IEntity
    {
        string Name { get; }
        string FriendlyName { get; }
        int Number { get; }
        bool HasDriver { get; }
        bool IsVirtual { get; }
        bool FullCheque { get; }
        string SerialNumber { get; }
        bool PrintChange { get; }
        bool PrintNds { get; }
        bool CheckCashDrawer { get; }
        Guid? VirtualChequePrinterId { get; }
        bool EmulateDayShift { get; }
        bool EmulateFiscalCheques { get; }
        bool EmulateFiscalReports { get; }
        CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; }
        bool PrintOrderNumber { get; }
        bool IsOfdSupported { get; }
        bool IsOfdVersionHigher10 { get; }
        IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> PaymentTypeToFiscalRegisterPaymentTypeIds { get; }
        IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> TaxCategoryToFiscalRegisterTaxItems { get; }
    }
}
