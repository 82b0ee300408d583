using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.CommonEntities
{
    /// <summary>
    /// Keeps the common entities (customers, streets, ...) in step with the office server; the cash
    /// server starts it with <see cref="IInitable.Init"/>.
    /// </summary>
    internal interface ICommonEntitiesRmsSynchronization : IInitable
    {
        /// <summary>
        /// Saves customers and streets of the office server, with the local revisions they bring the
        /// terminal to (the server backup's restore takes them in the same way).
        /// </summary>
        Task ApplyChanges(ICollection<Brarovo.Data.Customer> rmsCustomers, ICollection<Brarovo.Data.Street> rmsStreets,
            RmsLocalRevisions currentRevisions, RmsLocalRevisions nextRevisions);
    }
}
