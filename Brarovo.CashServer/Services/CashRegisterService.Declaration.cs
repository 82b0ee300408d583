using System;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
    }
}
