using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services.CommonEntities
{
    /// <summary>
    /// Keeps the common entities (customers, streets, ...) in step with the office server; the cash
    /// server starts it with <see cref="IInitable.Init"/>.
    /// </summary>
    internal interface ICommonEntitiesRmsSynchronization : IInitable
    {
    }
}
