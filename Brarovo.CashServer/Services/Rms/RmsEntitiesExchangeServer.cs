/*
 * Answers page requests for RMS entities from other agents. GetRmsEntities rejects bad arguments
 * and raises fault details when the server is not ready or when the caller's setup id or expected
 * agent id differs from this server's. It then has ServerEntities pass every entity to
 * FilterRmsEntities, which keeps those at or above the requested revision. When more than 1000
 * remain, the filter sorts them by revision then Id, sends the first 1000 and sets a continuation
 * position at the last one. CreateResult serializes each entity to XML and stamps the page with
 * the local revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Data.DataObjects;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Services.Rms {
    internal sealed class RmsEntitiesExchangeServer : RemoteServiceBase, IRmsEntitiesExchangeServer {
        private readonly IConfigService configService;
        private readonly ISerializationService serializationService;

        /// <summary>
        /// Page size cap; a request with more qualifying entities is split across continuation
        /// positions.
        /// </summary>
        const int MaxEntitiesCountPerExchangeRequest = 1000;


        public RmsEntitiesExchangeServer(IConfigService configService, ISerializationService serializationService,
            IServiceProvider serviceProvider)
            : base(serviceProvider) {
            this.configService = configService;
            this.serializationService = serializationService;
        }


        public RmsEntitiesCollection GetRmsEntities(Guid entitiesExchangeServerId, Guid rmsServerId,
            ExchangeContinuationPosition continuationPosition) {
            if (rmsServerId == Guid.Empty)
                throw new ArgumentException("Server id is empty", "rmsServerId");
            if (continuationPosition == null)
                throw new ArgumentNullException("continuationPosition");
            if (continuationPosition.Revision <= 0)
                throw new ArgumentOutOfRangeException("continuationPosition", continuationPosition.Revision,
                    "Continuation position must be greater than zero");
            // Answers with a ServiceUnavailable fault until the cafe setup and corporate settings
            // are loaded; the client logs this fault at debug level and drops its request.
            if (!configService.CafeSetup.IsLoaded || !FrontCorporatedProperties.IsCorporateSettingsLoaded)
                throw FaultException(new ServiceUnavailable(),
                    "Server is not ready yet. Try again later...");
            if (configService.CafeSetup.Instance.Id != rmsServerId) {
                throw FaultException(new RmsServerIdMismatch {
                    ClientRmsServerId = rmsServerId,
                    ServerRmsServerId = configService.CafeSetup.Instance.Id
                });
            }

            // The caller must address this server's own agent id; a mismatch is returned as
            // ServerIdMismatch carrying both ids.
            var expectedEntitiesExchangeServerId = configService.CashServerConfig.AgentId;
            if (entitiesExchangeServerId != expectedEntitiesExchangeServerId) {
                throw FaultException(new ServerIdMismatch {
                    ActualServerId = expectedEntitiesExchangeServerId,
                    ClientExpectedServerId = entitiesExchangeServerId,
                });
            }

            return ServerEntities.GetAllEntities(entities => FilterRmsEntities(entities, continuationPosition));
        }


        private RmsEntitiesCollection FilterRmsEntities(IEnumerable<ServerEntity> allRmsEntities,
            ExchangeContinuationPosition continuationPosition) {
            if (allRmsEntities == null)
                throw new ArgumentNullException("allRmsEntities");
            if (continuationPosition == null)
                throw new ArgumentNullException("continuationPosition");

            // An empty Id marks the first request of an exchange; any other Id continues after the
            // entity with that Id and revision.
            var isInitialRequest = continuationPosition.Id == Guid.Empty;
            if (isInitialRequest) {
                Log.DebugFormat("Received request for rms entities starting from {0}", continuationPosition.Revision);
            }
            else {
                Log.DebugFormat("Received request for rms entities continuing from {0} ({1})", continuationPosition.Revision,
                    continuationPosition.Id);
            }

            // The bound is inclusive because a page can end partway through a revision, and
            // entities sharing the last sent revision but with a larger Id must still be found.
            var filteredEntities = allRmsEntities
                .Where(entity => entity.Revision >= continuationPosition.Revision)
                .ToList();

            var localEntitiesHighestRevision = ServerEntities.EntitiesUpdateRevision;
            // Example: a request from revision 150 against a local revision of 120 throws, since
            // there is nothing that new to send.
            if (localEntitiesHighestRevision < continuationPosition.Revision) {
                Log.ErrorFormat("Entity manager returned {0} entities up to {1} starting from {2} revision",
                    filteredEntities.Count,
                    localEntitiesHighestRevision, 
                    continuationPosition.Revision);
                throw new InvalidOperationException("Server has higher revision than client, but has nothing to return to client.");
            }

            // A small first request is returned unsorted with no continuation position, ending the
            // exchange in one page.
            if (isInitialRequest && filteredEntities.Count <= MaxEntitiesCountPerExchangeRequest)
                return CreateResult(filteredEntities, localEntitiesHighestRevision);

            // Given the inclusive filter above, this keeps entities strictly after the position in
            // (Revision, Id) order: a higher revision, or the same revision with a larger Id.
            var nextEntities = isInitialRequest
                ? filteredEntities
                : filteredEntities
                    .Where(entity => entity.Revision > continuationPosition.Revision ||
                                     entity.Id.CompareTo(continuationPosition.Id) > 0)
                    .ToList();
            // An empty remainder after a continuation position throws instead of ending the
            // exchange with an empty page.
            if (nextEntities.Count == 0) {
                Log.ErrorFormat("Previously entity manager had entities higher than {0} ({1}), but currently hasn't.",
                    continuationPosition.Revision,
                    continuationPosition.Id);
                throw new InvalidOperationException("On previous request server had more entities to transfer, but now hasn't.");
            }

            // A remainder that fits is the last page and carries no continuation position.
            if (nextEntities.Count <= MaxEntitiesCountPerExchangeRequest)
                return CreateResult(nextEntities, localEntitiesHighestRevision);

            // Sorting by revision then Id matches the continuation filter's order, so the next
            // request resumes right after this page's last entity. Example: 2500 qualifying
            // entities are sent as pages of 1000, 1000 and 500.
            var postponedEntities = nextEntities
                .OrderBy(entity => entity.Revision)
                .ThenBy(entity => entity.Id)
                .Take(MaxEntitiesCountPerExchangeRequest)
                .ToList();
            var lastTransferredEntity = postponedEntities.Last();
            var postponedEntitiesPosition 
                = ExchangeContinuationPosition.ContinueFrom(lastTransferredEntity.Revision, lastTransferredEntity.Id);
            return CreateResult(postponedEntities, localEntitiesHighestRevision, postponedEntitiesPosition);
        }

        /// <summary>
        /// Builds the reply: each entity becomes its Id plus its XML form, and the revision is the
        /// local highest one, which the client applies once the last page arrives.
        /// </summary>
        private RmsEntitiesCollection CreateResult(
            ICollection<ServerEntity> entities,
            int rmsRevision,
            ExchangeContinuationPosition continuationPosition = null) {
            if (entities.Count == 0) {
                Log.DebugFormat("Transferring 0 rms entities, rms revision is {0}...",
                    rmsRevision);
            }
            else {
                var startEntity = entities.First();
                var finalEntity = entities.Last();
                // A plus sign after the count marks that further pages follow.
                Log.DebugFormat("Transferring {0}{1} rms entities (from {2} ({3}) up to {4} ({5}), rms revision is {6}...",
                    entities.Count, continuationPosition == null ? string.Empty : "+",
                    startEntity.Revision, startEntity.Id,
                    finalEntity.Revision, finalEntity.Id,
                    rmsRevision);
            }

            return new RmsEntitiesCollection {
                ContinuationPosition = continuationPosition,
                Revision = rmsRevision,
                Entities = entities
                    .Select(entity => new RmsEntityWrapper {
                        Id = entity.Id,
                        SerializedEntity = serializationService.ToXml(entity)
                    })
                    .ToArray(),
            };
        }

        /// <summary>
        /// Resolved from ServiceFactory on each access and cast to the concrete manager that
        /// provides GetAllEntities and EntitiesUpdateRevision.
        /// </summary>
        private static Brarovo.CashServer.EntitiesManager.ServerEntitiesManager ServerEntities => (Brarovo.CashServer.EntitiesManager.ServerEntitiesManager)ServiceFactory.Instance.ServerEntities;
	}
}
