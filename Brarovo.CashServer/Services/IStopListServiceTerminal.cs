using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Terminal side of the stop list: it keeps a copy of the main register's list and sends its
    /// changes there.
    /// </summary>
    public interface IStopListServiceTerminal : IStopListServiceInstance, IDisposable
    {
    }
}
