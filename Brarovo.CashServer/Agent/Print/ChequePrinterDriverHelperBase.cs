/*
 * Instance wrapper that forwards cash register status queries unchanged to the static
 * ChequePrinterDriverHelper.GetCashRegisterStatus, keeping the skipAutorun default of true.
 */
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent.Print
{
    public class ChequePrinterDriverHelperBase : IChequePrinterDriverHelperBase
    {
        public AgentPostResult GetCashRegisterStatus(
            ICashRegister cashRegister,
            IUser cashier,
            IReadOnlyCollection<CashRegisterStatusField> statusFields,
            bool skipAutorun = true)
        {
            return ChequePrinterDriverHelper.GetCashRegisterStatus(cashRegister, cashier, statusFields, skipAutorun);
        }
    }
}
