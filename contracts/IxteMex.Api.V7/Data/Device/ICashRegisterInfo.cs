using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface ICashRegisterInfo : IEntity
    {
        bool CheckCashDrawer { get; }
        CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; }
        bool EmulateDayShift { get; }
        bool EmulateFiscalCheques { get; }
        bool EmulateFiscalReports { get; }
        string FriendlyName { get; }
        bool FullCheque { get; }
        bool HasDriver { get; }
        bool IsOfdSupported { get; }
        bool IsOfdVersionHigher10 { get; }
        bool IsVirtual { get; }
        string Name { get; }
        int Number { get; }
        bool PrintChange { get; }
        bool PrintNds { get; }
        bool PrintOrderNumber { get; }
        string SerialNumber { get; }
        Guid? VirtualChequePrinterId { get; }
    }
}
