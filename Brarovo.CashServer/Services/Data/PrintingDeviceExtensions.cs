/*
 * Returns null for a missing or deleted printing device, so callers can treat the two cases the
 * same; otherwise it returns the device itself.
 */
using IxteMex.PrintTemplates;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    public static class PrintingDeviceExtensions
    {
        public static IPrintingDevice NotDeleted(this IPrintingDevice printingDevice) {
            return printingDevice == null || printingDevice.Deleted ? null : printingDevice;
        }
    }
}
