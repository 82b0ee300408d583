/*
 * Immutable pair of revision numbers for customers and streets, set once by the constructor and
 * read through getters. The code checks neither range nor order.
 */
namespace Brarovo.CashServer.Services.Data
{
    public sealed class RmsLocalRevisions
    {
        private readonly long customersRevision;
        private readonly long streetsRevision;

        public RmsLocalRevisions(long customersRevision, long streetsRevision)
        {
            this.customersRevision = customersRevision;
            this.streetsRevision = streetsRevision;
        }

        public long CustomersRevision
        {
            get { return customersRevision; }
        }

        public long StreetsRevision
        {
            get { return streetsRevision; }
        }
    }
}
