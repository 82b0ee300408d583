/*
 * Turns EGAIS sale and pouring data into event entities and hands them to the cash server's update
 * queue in one batch per call. AddEgaisSaleEventItems builds one sale event header and one item
 * per product tuple, all sharing the date, the fsRarId, the status and the restaurant department
 * from config. AddEgaisMarkStatusIntoQueue maps each mark-status tuple to a pouring event with its
 * own new id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Core;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using CashServerEntities = Brarovo.CashServer.Data.Entities.CashServerEntities;
using CashServerTerminal = Brarovo.CashServer.Data.Terminal;

namespace Brarovo.CashServer.Services.Egais
{
    internal sealed class EgaisMarkSaleService : ServiceBase, IEgaisMarkSaleService
    {
        private readonly ICashServer _cashServer;
        private readonly IEntitiesManager _entitiesManager;
        private readonly IConfigService _configService;
        
        public EgaisMarkSaleService(ICashServer cashServer, IEntitiesManager entitiesManager, IConfigService configService, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            _cashServer = cashServer;
            _entitiesManager = entitiesManager;
            _configService = configService;
        }

        public void AddEgaisSaleEventItems(IEnumerable<(Guid productId, int? quantity, string pdfString, string status, decimal vol)> productsAndVolumes,
            string fsRarId, DateTime date, EgaisSaleEventStatus status, Services.Data.IUser user, string cashRegisterName, string shift, string chequeNumber)
        {
            // The header id is generated first so that every item can carry it as a link back to
            // the header.
            var egaisSaleEventGuid = Guid.NewGuid();
            var egaisSaleEvent = new EgaisSaleEvent(egaisSaleEventGuid,
                _configService.RestarauntDepartment.ConvertTo(),
                date,
                fsRarId,
                status,
                false, user.ConvertTo(), cashRegisterName,
                shift,
                chequeNumber);
            // Select is lazy, so the product lookups run when AddRange enumerates this sequence,
            // not here.
            var egaisSaleEventItems = productsAndVolumes.Select(x => new EgaisSaleEventItem(
                Guid.NewGuid(),
                _configService.RestarauntDepartment.ConvertTo(),
                date,
                egaisSaleEventGuid,
                fsRarId,
                x.pdfString,
                x.quantity,
                _entitiesManager.ServerEntities.Get<Services.Data.IProduct>(x.productId).ConvertTo(),
                status,
                x.status,
                x.vol));
            // The header is put first in the list and the items follow it; for example, two
            // product tuples give a list of three entities.
            var entitiesToAdd = new List<BrarovoEvent> {egaisSaleEvent};
            entitiesToAdd.AddRange(egaisSaleEventItems);
            _cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(entitiesToAdd);
        }

        /// <summary>
        /// Добавляет в очередь отправки данных о реализации статусов ЕГАИС
        /// </summary>
        public void AddEgaisMarkStatusIntoQueue(
            IReadOnlyCollection<(string idQrCode, string aggregationCode, ExciseStatus status, DateTime date)> data)
        {
	        // ToList materializes the events once, so each gets a single new Guid; an empty input
	        // gives an empty list, which is still passed to the queue.
	        var entitiesToAdd =  data
		        .Select(x => 
			        new EgaisPouringEvent(Guid.NewGuid(), x.date, x.idQrCode, x.aggregationCode,
				        CashServerEntities.EgaisPouringEventSettings.ConvertExciseStatusToEgaisPouringEventStatus(x.status))).ToList();
	        
	        _cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(entitiesToAdd);
        }
    }
}
