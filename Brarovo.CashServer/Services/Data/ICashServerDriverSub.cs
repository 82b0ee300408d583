/*
 * Exposes three emulation flags and a printing device, all settable, plus a read-only IsCashServer
 * flag.
 */
using Brarovo.CashServer.Services.Data.Device;

namespace Brarovo.CashServer.Services.Data
{
    public interface ICashServerDriverSub
    {
        bool IsCashServer { get; }
        bool EmulateDayShift { get; set; }

        bool EmulateFiscalCheques { get; set; }

        bool EmulateFiscalReports { get; set; }

        IPrintingDevice PrintingDevice { get; set; }
    }
}
