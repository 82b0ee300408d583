/*
 * Serves common entities (streets and customers) to remote clients by revision number. GetMetadata
 * compares the client's revision with currentRevision: a client that is behind gets metadata at
 * once, and a client that is level is parked as a long-polling request until a change notification
 * raises the revision. All parked requests are then answered with one shared response. GetEntities
 * returns full street and customer records by id after checking the server id, the database id and
 * the RMS revision. Init must run before any request. syncObj guards currentRevision,
 * waitingRequests and the disposed flag.
 */
namespace Brarovo.CashServer.Services.CommonEntities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Threading.Tasks;
    using System.ServiceModel;
    using System.Text;

    using log4net;

    using Microsoft.Extensions.Hosting;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services.CommonEntities.ServiceContracts;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.RemoteServiceContracts;
    using Brarovo.CashServer.Sync;
    using Brarovo.Framework.Common;

    using IConfigService = Brarovo.CashServer.Services.IConfigService;
    using DataStreet = Brarovo.CashServer.Data.Entities.Common.Street;
    using DatabaseIdMismatch = Brarovo.CashServer.Services.CommonEntities.ServiceContracts.DatabaseIdMismatch;
    using DataCustomer = Brarovo.CashServer.Data.Entities.Common.Customer;

    internal sealed class CommonEntitiesSynchronizationServer : RemoteServiceBase, IInitable, IRemoteCommonEntitiesSynchronizationService
    {
        /// <summary>
        /// Passed as the count argument to the manager's LoadMetadata, so one response need not
        /// reach the newest revision; its MaxRevision then moves currentRevision forward.
        /// </summary>
        private const int MetadataResponseOptimalCount = 10000;

        private readonly IConfigService configService;
        private readonly IEntitiesManager entitiesManager;
        private readonly IHostApplicationLifetime hostApplicationLifetime;

        /// <summary>
        /// Filled in Init and compared against every request's ServerId and DatabaseId; a mismatch
        /// faults the call.
        /// </summary>
        private Guid serverId;
        private Guid databaseId;

        /// <summary>
        /// Guards currentRevision, waitingRequests, disposed and the subscription step of Init, so
        /// change notifications, requests, disconnects and Dispose never interleave.
        /// </summary>
        private readonly object syncObj;
        /// <summary>
        /// Parked long-polling requests from clients already at currentRevision; emptied when a
        /// delayed response is sent or on Dispose, and a single entry is removed when its client
        /// disconnects.
        /// </summary>
        private readonly List<LongPollingRequestContext<MetadataResponse, Unit>> waitingRequests;

        /// <summary>
        /// Highest revision the server knows; it only grows, always through UpdateCurrentRevision.
        /// </summary>
        private int currentRevision;

        private bool disposed;
        private bool inited;


        public CommonEntitiesSynchronizationServer(
            IServiceProvider serviceProvider,
            IConfigService configService,
            IEntitiesManager entitiesManager,
            IHostApplicationLifetime hostApplicationLifetime)
            : base(serviceProvider, null)
        {
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.hostApplicationLifetime = hostApplicationLifetime;

            syncObj = new object();
            waitingRequests = new List<LongPollingRequestContext<MetadataResponse, Unit>>();
        }


        /// <inheritdoc />
        public void Init()
        {
            // Can't use in constructor because it will create singleton wrapper of IConfigService
            // that will be initialized with wrong service instance.
            serverId = configService.CashServerConfig.AgentId;
            // Both ids are read outside the lock and reassigned on every Init call, even after the
            // service is initialized.
            databaseId = entitiesManager.CommonEntities.DatabaseId;

            lock (syncObj)
            {
                // A repeated Init returns here, so the change stream is subscribed only once and
                // OnCommonEntitiesChanged does not run twice per change.
                if (inited) return;

                // Subscribing before reading the revision loses no change: a notification arriving
                // in between waits on syncObj and then finds a revision no newer than the one read
                // here.
                entitiesManager.CommonEntities.Changes.Subscribe(_ => this.OnCommonEntitiesChanged());
                currentRevision = entitiesManager.CommonEntities.CurrentRevision;

                inited = true;
                Log.DebugFormat($"[SERVER] Service initialized with revision {currentRevision}");
            }
        }


        /// <inheritdoc />
        public void Dispose()
        {
            // Later calls return early; the flag is read without the lock and set inside it.
            if (disposed) return;

            lock (syncObj)
            {
                // Each parked client receives a ServiceUnavailable fault instead of waiting
                // forever; clearing the list keeps any later path from answering them again.
                waitingRequests.ForEach(r => r.OnError(
                    FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has been disposed.")));
                waitingRequests.Clear();

                disposed = true;
                Log.DebugFormat($"[SERVER] Disposed");
            }
        }


        #region IRemoteCommonEntitiesSynchronizationService

        public MetadataResponse GetMetadata(MetadataRequest request, RequestProperties properties)
        {
            // Synchronous form: EndGetMetadata blocks until the request completes, which may be
            // much later if the request was parked.
            return EndGetMetadata(BeginGetMetadata(request, properties, null, null));
        }

        public IAsyncResult BeginGetMetadata(MetadataRequest request, RequestProperties properties,
            AsyncCallback callback, object state)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (properties == null) throw new ArgumentNullException(nameof(properties));

            // Checks run in a fixed order: not initialized, then server id, then database id, then
            // disposed and revision under the lock. The first failure decides which fault the
            // client sees.
            if (!inited)
            {
                throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service is not initialized.");
            }

            if (properties.ServerId != this.serverId)
            {
                throw FaultException<ServerIdMismatch>(new ServerIdMismatch
                {
                    ActualServerId = serverId,
                    ClientExpectedServerId = properties.ServerId
                });
            }

            if (request.DatabaseId != databaseId)
            {
                throw FaultException<DatabaseIdMismatch>(new DatabaseIdMismatch
                {
                    ActualDatabaseId = databaseId,
                    ClientExpectedDatabaseId = request.DatabaseId
                });
            }

            lock (syncObj)
            {
                if (disposed)
                {
                    throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has been disposed.");
                }

                // A client ahead of the server cannot be served. Example: the client asks from
                // revision 12 while the server is at 10, so it gets RevisionMismatch with
                // AvailableRevision 10.
                if (request.Revision > currentRevision)
                {
                    Log.ErrorFormat("[SERVER] Client {0} requested metadata from revision {1}, while current server revision is {2}",
                        properties.ClientId, request.Revision, currentRevision);
                    throw FaultException<RevisionMismatch>(new RevisionMismatch
                    {
                        AvailableRevision = currentRevision,
                        ClientExpectedRevision = request.Revision
                    }, "Server doesn't have such revision.");
                }

                // A client that is behind is answered at once with metadata after its revision.
                // LoadMetadata may raise currentRevision through MaxRevision. If it does, any
                // parked clients, which were level with the old revision, are answered with the
                // same result. Example: the server is at 10 and the client asks from 7; the load
                // returns MaxRevision 12, so currentRevision becomes 12 and the clients parked at
                // 10 also receive this response.
                if (request.Revision < currentRevision)
                {
                    // change currentRevision and load metadata simultaneously
                    var previousRevision = currentRevision;
                    var result = LoadMetadata(request.Revision);

                    if (previousRevision < currentRevision && waitingRequests.Any())
                    {
                        SendDelayedResponse(result, previousRevision);
                    }

                    Log.DebugFormat("[SERVER] Immediate metadata response to {0} (rev {1}->{2}): {3} customers, {4} streets",
                        properties.ClientId,
                        request.Revision, result.SyncRevision,
                        result.Customers.Length,
                        result.Streets.Length);

                    // The callback runs synchronously, before the completed task is returned to
                    // the caller.
                    var task = TaskUtils.ToCompletedTask(result, state);
                    callback?.Invoke(task);
                    return task;
                }

                // The revisions are equal, so the request waits. The context is tied to
                // HandleDisconnectedClient and to application shutdown, so a parked request does
                // not outlive its client or the host.
                var responseTask = new LongPollingRequestContext<MetadataResponse, Unit>(Unit.Default,
                    HandleDisconnectedClient, callback, state, hostApplicationLifetime.ApplicationStopping);
                waitingRequests.Add(responseTask);
                return responseTask.AsyncResult;
            }
        }

        /// <summary>
        /// Called for a parked request whose client has gone. Returns true only if the request was
        /// still waiting; it returns false after Dispose or once a delayed response has already
        /// cleared it.
        /// </summary>
        private bool HandleDisconnectedClient(LongPollingRequestContext<MetadataResponse, Unit> request)
        {
            lock (syncObj)
            {
                if (disposed) return false;

                return waitingRequests.Remove(request);
            }
        }

        public MetadataResponse EndGetMetadata(IAsyncResult asyncResult)
        {
            if (asyncResult == null) throw new ArgumentNullException(nameof(asyncResult));

            // WaitForCompletion comes from the base class; it returns the response or raises the
            // fault the request completed with.
            return WaitForCompletion<MetadataResponse>(asyncResult);
        }

        public EntitiesResponse GetEntities(EntitiesRequest request, RequestProperties properties)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (properties == null) throw new ArgumentNullException(nameof(properties));

            // Unlike GetMetadata, this call requires the client's RMS revision, which is used for
            // the desynchronization check below.
            if (properties.RmsServerRevision == null)
            {
                throw new ArgumentException("Rms server revision is empty.", nameof(properties));
            }

            if (!inited)
            {
                throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service is not initialized.");
            }

            if (properties.ServerId != this.serverId)
            {
                throw FaultException<ServerIdMismatch>(new ServerIdMismatch
                {
                    ActualServerId = serverId,
                    ClientExpectedServerId = properties.ServerId
                });
            }

            if (request.DatabaseId != databaseId)
            {
                throw FaultException<DatabaseIdMismatch>(new DatabaseIdMismatch
                {
                    ActualDatabaseId = databaseId,
                    ClientExpectedDatabaseId = request.DatabaseId
                });
            }

            // Десинхронизация RMS и ChS
            // Если локальная версия RMS отличается от той, которая лежит в БД ChS то это может пагубно влиять на ChS.
            // Например при провале в sync_history - синхронизация по обмену такси будет изменять в ChS customer'ов и адреса, что приводит к ошибкам
            // Ловим такое поведение на стороне ChS и игнорируем запрос к нему для продолжения работы и сбора логов
            var srv = entitiesManager.ServerEntities.EntitiesUpdateRevision;
            var loc = properties.RmsServerRevision.Value;
            // A client whose RMS revision is older than the server's entities update revision is
            // refused. Example: client 5 and server 7 give RmsServerRevisionMismatch, while client
            // 7 or 9 passes.
            if (loc < srv)
            {
                throw FaultException<RmsServerRevisionMismatch>(new RmsServerRevisionMismatch
                {
                    ClientRevision = loc,
                    ServerRevision = srv
                });
            }

            lock (syncObj)
            {
                if (disposed)
                {
                    throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has been disposed.");
                }

                // Both lookups run under the lock, so they see one consistent state relative to
                // change handling.
                var streets = entitiesManager.CommonEntities.GetStreetsByIds(request.StreetIds)
                    .Cast<DataStreet>().Select(ToServiceContract).ToArray();

                var customers = entitiesManager.CommonEntities.GetCustomersByIds(request.CustomerIds, false)
                    .Cast<DataCustomer>().Select(ToServiceContract).ToArray();

                // Fewer records than requested ids fails the whole call instead of returning a
                // partial set. The found ids are logged first so the missing ones can be traced.
                if (streets.Length < request.StreetIds.Count || customers.Length < request.CustomerIds.Count)
                {
                    var msg = $"[SERVER] Server has a suspicious number of streets and / or customers for response to {properties.ClientId}.";
                    LogSuspiciousResponse(msg, request.StreetIds, request.CustomerIds, streets.Select(x => x.Id).ToList(), customers.Select(x => x.Id).ToList());
                    throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), msg);
                }

                Log.DebugFormat("[SERVER] Entities response to {0}: {1} customers, {2} streets",
                    properties.ClientId, customers.Length, streets.Length);
                return new EntitiesResponse
                {
                    Streets = streets,
                    Customers = customers
                };
            }
        }

        /// <summary>
        /// Builds one multi-line warning. For streets and then customers, an empty request adds
        /// nothing. Matching counts list the requested ids. Otherwise the found ids are listed,
        /// then the requested ids minus the found ones. Example: streets {A,B,C} requested and
        /// {A,C} found log A and C as found and B as not found.
        /// </summary>
        private void LogSuspiciousResponse(string warnTitle, IReadOnlyCollection<Guid> requestStreets, IReadOnlyCollection<Guid> requestCustomers, IReadOnlyList<Guid> streets, IReadOnlyList<Guid> customers)
        {
            var sb = new StringBuilder();

            sb.AppendLine(warnTitle);
            if (requestStreets.Any())
            {
                if (streets.Count == requestStreets.Count)
                {
                    sb.AppendLine("Requested streets:");
                    sb.AppendLine(string.Join(Environment.NewLine, requestStreets));
                }
                else
                {
                    sb.AppendLine("Some streets are not found on server. Found streets:");
                    sb.AppendLine(string.Join(Environment.NewLine, streets));
                    sb.AppendLine("Not found streets:");
                    sb.AppendLine(string.Join(Environment.NewLine, requestStreets.Except(streets)));
                }
            }

            if (requestCustomers.Any())
            {
                if (customers.Count == requestCustomers.Count)
                {
                    sb.AppendLine("Requested customers:");
                    sb.AppendLine(string.Join(Environment.NewLine, requestCustomers));
                }
                else
                {
                    sb.AppendLine("Some customers are not found on server. Found customers:");
                    sb.AppendLine(string.Join(Environment.NewLine, customers));
                    sb.AppendLine("Not found customers:");
                    sb.AppendLine(string.Join(Environment.NewLine, requestCustomers.Except(customers)));
                }
            }

            Log.Warn(sb);
        }

        /// <summary>
        /// Runs for each change notification from the common entities stream. A revision that is
        /// not newer is ignored. Otherwise the revision is raised first and, if any clients are
        /// parked, metadata from the previous revision is sent to all of them.
        /// </summary>
        private void OnCommonEntitiesChanged()
        {
            lock (syncObj)
            {
                if (disposed) return;

                var newRevision = entitiesManager.CommonEntities.CurrentRevision;
                if (newRevision <= currentRevision) return;

                var prevRevision = currentRevision;
                // The update must come before LoadMetadata, which requires its argument to be
                // below currentRevision. Example: with current 10 and new 13, the update sets 13
                // and the load from 10 is then valid.
                UpdateCurrentRevision(newRevision);

                if (waitingRequests.IsEmpty()) return;

                var response = LoadMetadata(prevRevision);
                SendDelayedResponse(response, prevRevision);
            }
        }

        /// <summary>
        /// Callers hold syncObj. The argument is exclusive, so loading from 7 returns changes after
        /// revision 7. Equal or greater arguments throw ArgumentException.
        /// </summary>
        private MetadataResponse LoadMetadata(int fromRevisionExclusive)
        {
            if (fromRevisionExclusive >= currentRevision)
            {
                throw new ArgumentException(
                    $"fromRevision must be less than currentRevision, but {fromRevisionExclusive} >= {currentRevision}",
                    nameof(fromRevisionExclusive));
            }

            // The interface is cast to the concrete CommonEntitiesManager to reach this overload;
            // any other implementation throws InvalidCastException.
            var result = ((EntitiesManager.CommonEntitiesManager)entitiesManager.CommonEntities)
                .LoadMetadata(fromRevisionExclusive, MetadataResponseOptimalCount);
            // The stored data can be ahead of the last notification, so the result's MaxRevision
            // may move currentRevision beyond what OnCommonEntitiesChanged set.
            if (result.MaxRevision > currentRevision)
            {
                UpdateCurrentRevision(result.MaxRevision);
            }

            return result;
        }

        private void UpdateCurrentRevision(int newRevision)
        {
            // Keeps currentRevision strictly increasing; both callers check first, so this throws
            // only if that order is broken.
            if (newRevision <= currentRevision)
            {
                throw new ArgumentException(
                    $"New revision must be greater than current revision, but {newRevision} <= {currentRevision}",
                    nameof(newRevision));
            }

            currentRevision = newRevision;
        }

        private void SendDelayedResponse(MetadataResponse response, int previousRevision)
        {
            // Callers check for waiting requests first; an empty list here means they skipped that
            // check.
            if (waitingRequests.Count == 0)
            {
                throw new InvalidOperationException("There are no waiting requests.");
            }

            Log.DebugFormat("[SERVER] Delayed metadata response (rev {0}->{1}): {2} customers, {3} streets",
                previousRevision, response.SyncRevision,
                response.Customers.Length,
                response.Streets.Length);

            // Every parked client receives the same response object; clearing the list keeps a
            // client from being answered twice and stops HandleDisconnectedClient from finding it.
            waitingRequests.ForEach(request => request.OnCompleted(response));
            waitingRequests.Clear();
        }

        /// <summary>
        /// Maps a stored street to its contract. source.City is dereferenced, so a street without a
        /// city throws here.
        /// </summary>
        private static Street ToServiceContract(DataStreet source) =>
            new Street
            {
                Id = source.Id,
                Timestamp = source.Timestamp,
                TimestampId = source.TimestampId,
                Name = source.Name,
                IsDeleted = source.IsDeleted,
                IsKnownToRms = source.IsKnownToRms,
                CityId = source.City.Id,
                ExternalId = source.ExternalId
            };

        /// <summary>
        /// Maps a stored customer to its contract. Counteragent, linked counteragent and marketing
        /// source fields become null when those references are absent. The address, phone and email
        /// collections are mapped by the overloads below and must not be null.
        /// </summary>
        private static Customer ToServiceContract(DataCustomer source) =>
            new Customer
            {
                Id = source.Id,
                Timestamp = source.Timestamp,
                TimestampId = source.TimestampId,
                IsDeleted = source.IsDeleted,
                IsKnownToRms = source.IsKnownToRms,
                Name = source.Name,
                Surname = source.Surname,
                Nick = source.Nick,
                Comment = source.Comment,
                CardNumber = source.CardNumber,
                LinkedCounteragentId = source.LinkedCounteragent?.Id,
                CounteragentName = source.Counteragent?.Name,
                CounteragentCode = source.Counteragent?.Code,
                CounteragentAddress = source.Counteragent?.Address,
                CounteragentFullAddressPostCode = source.Counteragent?.FullAddressPostCode,
                CounteragentFullAddressCountry = source.Counteragent?.FullAddressCountry,
                CounteragentFullAddressRegion = source.Counteragent?.FullAddressRegion,
                CounteragentFullAddressCity = source.Counteragent?.FullAddressCity,
                CounteragentFullAddressStreet = source.Counteragent?.FullAddressStreet,
                CounteragentFullAddressHouse = source.Counteragent?.FullAddressHouse,
                CounteragentAccountingReasonCode = source.Counteragent?.AccountingReasonCode,
                CounteragentRecipientCode = source.Counteragent?.RecipientCode,
                CounteragentFinanciallyResponsiblePerson = source.Counteragent?.FinanciallyResponsiblePerson,
                BraratroBizId = source.BraratroBizId,
                InBlackList = source.InBlackList,
                BlackListReason = source.BlackListReason,
                DateCreated = source.DateCreated,
                MarketingSourceId = source.MarketingSource?.Id, 
                Addresses = source.Addresses.Select(ToServiceContract).ToArray(),
                Phones = source.Phones.Select(ToServiceContract).ToArray(),
                Emails = source.Emails.Select(ToServiceContract).ToArray(),
                LastOrderDate = source.LastOrderDate,
                BirthDate = source.BirthDate,
                ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications,
                ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications,
                ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications,
                PersonalDataConsent = source.PersonalDataConsent,
                PersonalDataStatus = source.PersonalDataStatus,
                ConsentDateFrom = source.ConsentDateFrom,
                ConsentDateTo = source.ConsentDateTo,
                ProcessingDateFrom = source.ProcessingDateFrom,
                ProcessingDateTo = source.ProcessingDateTo,
                Gender = source.Gender
            };

        /// <summary>
        /// RegionId is null when the address has no region; StreetId is copied as stored, without a
        /// lookup.
        /// </summary>
        private static AddressDto ToServiceContract(Data.Address source) =>
            new AddressDto
            {
                Line1 = source.Line1,
                Line2 = source.Line2,
                House = source.House,
                Building = source.Building,
                Flat = source.Flat,
                Entrance = source.Entrance,
                Floor = source.Floor,
                Doorphone = source.Doorphone,
                Index = source.Index,
                ExternalCartographyId = source.ExternalCartographyId,
                AdditionalInfo = source.AdditionalInfo,
                StreetId = source.StreetId,
                RegionId = source.Region?.Id, 
                IsMain = source.IsMain
            };

        /// <summary>
        /// Copies the number, the comment and the main flag as stored.
        /// </summary>
        private static Phone ToServiceContract(Data.Phone source) =>
            new Phone
            {
                Number = source.Number,
                Comment = source.Comment,
                IsMain = source.IsMain
            };

        /// <summary>
        /// Same pattern as phones, copying the value, the comment and the main flag.
        /// </summary>
        private static Email ToServiceContract(Data.Email source) =>
            new Email
            {
                Value = source.Value,
                Comment = source.Comment,
                IsMain = source.IsMain
            };

        #endregion IRemoteCommonEntitiesSynchronizationService
    }
}
