using System;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Agent.CustomerDisplay
{
    /// <summary>
    /// A cash register's own customer display, driven through the register's bridge.
    /// </summary>
    internal sealed class CashRegisterCustomerDisplayProcessor : CustomerDisplayProcessorBase
    {
        /// <summary>
        /// The register's display settings hold no idle time; this delay before a cleared display
        /// goes idle is our choice.
        /// </summary>
        private const int IdleDelayMillis = 3000;

        private readonly ICashRegister cashRegister;

        public CashRegisterCustomerDisplayProcessor(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister ?? throw new ArgumentNullException(nameof(cashRegister));
        }

        protected override void ShowText(string topLeft, string topRight, string bottomLeft, string bottomRight)
            => cashRegister.CustomerDisplayText(0, topLeft, topRight, bottomLeft, bottomRight);

        protected override void ShowIdleDelayed()
            => cashRegister.CustomerDisplayIdle(IdleDelayMillis);
    }
}
