/*
 * Declares a mutable street contract over IStreet: name, city, external id, revision and deletion
 * flag, converted by ToStreet.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.EntityBuilders.Common {
    public interface IStreetBuilder : IStreet {
        int LocalRevision { get; set; }
        bool IsDeleted { get; set; }
        string Name { get; set; }
        ICity City { get; set; }
        string ExternalId { get; set; }

        IStreetEntity ToStreet();
    }
}
