using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using CustomerDisplayDevice = Brarovo.CashServer.Data.CustomerDisplayDevice;

namespace Brarovo.CashServer.Agent.CustomerDisplay
{
    /// <summary>
    /// Holds the processor of the local terminal's customer display, set up on each reload of the
    /// local devices.
    /// </summary>
    internal static class CustomerDisplayDeviceHelper
    {
        /// <summary>The display processor, or null while the terminal has no customer display.</summary>
        public static ICustomerDisplayProcessor DisplayProcessor { get; private set; }

        /// <summary>
        /// A customer display device of the terminal's own is used before a cash register's
        /// built-in display; with neither there is no processor.
        /// </summary>
        public static void InitDisplayProcessor(CustomerDisplayDevice customerDisplay, ICashRegister internalCustomerDisplayCashRegister)
        {
            DisplayProcessor = customerDisplay != null
                ? new CustomerDisplayDeviceProcessor(customerDisplay)
                : internalCustomerDisplayCashRegister != null
                    ? new CashRegisterCustomerDisplayProcessor(internalCustomerDisplayCashRegister)
                    : (ICustomerDisplayProcessor)null;
        }

        public static void ClearText() => DisplayProcessor?.ClearText();
    }
}
