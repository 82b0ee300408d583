/*
 * Declares recording of EGAIS sales and queueing of excise mark statuses.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Egais;
using Brarovo.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    public interface IEgaisMarkSaleService
    {
        /// <summary>
        /// Each tuple carries a product id, an optional quantity, a pdf string, a status and a
        /// volume. Fiscal and shift details are passed once for the whole batch.
        /// </summary>
        void AddEgaisSaleEventItems(IEnumerable<(Guid productId, int? quantity, string pdfString, string status, decimal vol)> productsAndVolumes, string fsRarId, DateTime date, EgaisSaleEventStatus status, IUser user, string cashRegisterName, string shift, string chequeNumber);
        void AddEgaisMarkStatusIntoQueue(IReadOnlyCollection<(string idQrCode, string aggregationCode, ExciseStatus status, DateTime date)> data);
    }
}
