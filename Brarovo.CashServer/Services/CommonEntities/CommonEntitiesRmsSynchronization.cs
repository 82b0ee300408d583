/*
 * Keeps the local customers and streets in step with the rms server in both directions. Init
 * subscribes to local changes, so that entities not yet known to rms are queued for upload. It
 * also starts a loop that downloads customers and streets changed since the stored local
 * revisions. Each non-empty batch is cleaned, converted and saved together with its new revisions,
 * after waiting for any referenced server entities that are still absent. While a batch is being
 * applied, the next download is already running; the next loop pass consumes it. The loop runs
 * until the application stops, and Dispose blocks until it ends.
 */
namespace Brarovo.CashServer.Services.CommonEntities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using System.Reactive.Threading.Tasks;
    using System.Text;
    using System.Threading.Tasks;

    using JetBrains.Annotations;

    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;

    using Brarovo.CashServer.Configs;
    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Data.Entities;
    using Brarovo.CashServer.Data.Entities.CashServerEntities;
    using Brarovo.CashServer.Data.Entities.Common;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Data.V3;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Phone;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Localization;

    using Address = Brarovo.Data.Address;
    using Customer = Brarovo.CashServer.Data.Entities.Common.Customer;
    using BrarovoCustomer = Brarovo.Data.Customer;
    using Street = Brarovo.CashServer.Data.Entities.Common.Street;
    using BrarovoStreet = Brarovo.Data.Street;
    using User = Brarovo.CashServer.Data.User;
    using MarketingSource = Brarovo.CashServer.Data.Entities.CashServerEntities.MarketingSource;

    using CommonCustomer = Brarovo.CashServer.Data.Entities.Common.Customer;
    using CommonStreet = Brarovo.CashServer.Data.Entities.Common.Street;


    /// <summary>
    /// Init must run before Dispose, because Dispose awaits the task and disposes the subscription
    /// that Init creates.
    /// </summary>
    internal sealed class CommonEntitiesRmsSynchronization : ICommonEntitiesRmsSynchronization, IInitable
    {
        /// <summary>
        /// Both delays are given ApplicationStopped as their token, so a stop ends a pending delay
        /// at once with TaskCanceledException, which StopSynchronization swallows.
        /// </summary>
        private static readonly TimeSpan DelayOnError = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan PollingInterval = TimeSpan.FromMinutes(1);

        private readonly ILogger<CommonEntitiesRmsSynchronization> logger;
        private readonly IHostApplicationLifetime hostApplicationLifetime;
        private readonly IEntitiesManager entitiesManager;
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly ICashServer cashServer;
        
        public const long InitialRmsRevision = -1;

        private IDisposable localChangesSubscription;
        private Task synchronizationTask;
        /// <summary>
        /// Written by RunAnticipatoryDownloading and read and cleared by GetDownloadingTask on the
        /// next loop pass. That pass may resume on another thread after an await, so volatile makes
        /// the write visible to the later read.
        /// </summary>
        private volatile Task<BrdDataLoadingResponse> anticipatoryDownloadingTask;

        public CommonEntitiesRmsSynchronization(
            ILogger<CommonEntitiesRmsSynchronization> logger,
            IHostApplicationLifetime hostApplicationLifetime,
            IEntitiesManager entitiesManager,
            IRmsConnectionService rmsConnectionService,
            ICashServer cashServer)
        {
            this.logger = logger;
            this.hostApplicationLifetime = hostApplicationLifetime;
            this.entitiesManager = entitiesManager;
            this.rmsConnectionService = rmsConnectionService;
            this.cashServer = cashServer;
        }

        public void Init()
        {
            // ObserveOn moves HandleChanges onto the task pool, so whoever raised the change does
            // not run the conversion and queueing. Downloaded entities saved by ApplyChanges also
            // raise changes here, but HandleChanges filters them out.
            localChangesSubscription = EntitiesManager.CommonEntities.Changes
                .ObserveOn(TaskPoolScheduler.Default)
                .Subscribe(HandleChanges);

            // Not awaited; the task is kept so that Dispose can wait for the loop to finish.
            synchronizationTask = StartSynchronization();
        }

        public void Dispose()
        {
            // Returns only after the loop leaves, which normally follows ApplicationStopped.
            // Exceptions other than TaskCanceledException escape Wait wrapped in an
            // AggregateException.
            StopSynchronization().Wait();
            localChangesSubscription.Dispose();
            logger.LogDebug("[RMS] Stopped synchronization with rms server.");
        }

        private async Task StartSynchronization()
        {
            // The revisions stored by the last SaveInternal, so a restart resumes downloading from
            // where the previous run left off.
            RmsLocalRevisions startingRevisions = entitiesManager.CommonEntities.GetRmsServerLocalRevision();

            logger.LogDebug("[RMS] Starting synchronization with rms server from customers rev {0} and streets rev {1}",
                startingRevisions.CustomersRevision, startingRevisions.StreetsRevision);

            await Synchronize(startingRevisions);
        }

        private async Task StopSynchronization()
        {
            try
            {
                await synchronizationTask;
            }
            catch (TaskCanceledException)
            {
            }
        }

        private async Task Synchronize(RmsLocalRevisions startingRevisions)
        {
            RmsLocalRevisions currentRevisions = startingRevisions;

            // The condition is checked only between passes, so a stop during a download or
            // ApplyChanges is noticed once that step returns.
            while (!hostApplicationLifetime.ApplicationStopped.IsCancellationRequested)
            {
                // Null covers a lost connection, a service error, and the not-connected case in
                // GetDownloadingTask.
                BrdDataLoadingResponse response = await TryDownloadEntities(currentRevisions);
                if (response == null)
                {
                    await Task.Delay(DelayOnError, hostApplicationLifetime.ApplicationStopped);
                }
                else if (response.Customers.Count == 0 && response.Streets.Count == 0)
                {
                    // An empty response means nothing changed; the same revisions are requested
                    // again after the pause.
                    await Task.Delay(PollingInterval, hostApplicationLifetime.ApplicationStopped);
                }
                else
                {
                    // Assumes both revisions are present when the response carries entities.
                    // Example: current revisions (10, 4) and a response with revisions 15 and 4
                    // give (15, 4), the starting point for the next request.
                    RmsLocalRevisions nextRevisions = new RmsLocalRevisions(
                        response.CustomersLocalRevision.Value,
                        response.StreetsLocalRevision.Value);

                    // The prefetch is requested with nextRevisions, which become currentRevisions
                    // below, so the result consumed next pass matches the revisions the loop would
                    // have asked for.
                    RunAnticipatoryDownloading(nextRevisions);
                    await ApplyChanges(response.Customers, response.Streets, currentRevisions, nextRevisions);

                    currentRevisions = nextRevisions;
                }
            }
        }

        /// <summary>
        /// Mutates its arguments: null contacts are removed, extra main flags are cleared, and
        /// missing streets are appended to rmsStreets.
        /// </summary>
        public async Task ApplyChanges(ICollection<BrarovoCustomer> rmsCustomers, ICollection<BrarovoStreet> rmsStreets, RmsLocalRevisions currentRevisions, RmsLocalRevisions nextRevisions)
        {
            // With both lists empty, nothing is saved, not even the revisions.
            if (rmsCustomers.Count == 0 && rmsStreets.Count == 0)
            {
                return;
            }

            // Must run first: FixupInvalidCustomers and GetMissingStreets read members of every
            // phone, address and email, and a null entry would throw.
            RemoveInconsistentCustomerData(rmsCustomers);
            FixupInvalidCustomers(rmsCustomers);

            // Some addresses reference streets that are absent from this batch. Those that storage
            // reports through GetNewStreets are appended, so they are converted and saved in the
            // same call as the customers.
            IReadOnlyCollection<BrarovoStreet> missingStreets = GetMissingStreets(rmsCustomers, rmsStreets);
            if (missingStreets.Count > 0)
            {
                rmsStreets.AddRange(missingStreets);
            }

            logger.LogDebug(
                "[RMS] Received new entities from rms server: {0} customers (rev {1}->{2}, {3}), {4} streets (rev {5}->{6}, {7})",
                rmsCustomers.Count,
                currentRevisions.CustomersRevision,
                nextRevisions.CustomersRevision,
                rmsCustomers.Select(c => c.Id.ToString()).Join(", "),
                rmsStreets.Count,
                currentRevisions.StreetsRevision,
                nextRevisions.StreetsRevision,
                rmsStreets.Select(s => s.Id.ToString()).Join(", "));

            // Conversions resolve referenced server entities through this context, and the context
            // records the ones it could not resolve in UninitializedEntities.
            DeserializationContext context = new DeserializationContext(EntitiesManager, readOnly: true, cache: false);
            
            List<Customer> customers = rmsCustomers.Select(
                 c => ConvertFromRms(c, context)).ToList();

            List<CommonStreet> streets = rmsStreets.Select(
                s => ConvertFromRms(s, context)).ToList();

            // Saving waits until those entities exist in ServerEntities, so the saved customers
            // and streets do not point at absent entities.
            if (context.UninitializedEntities.Any())
            {
                await WaitForMissingRmsEntities(context.UninitializedEntities);
            }

            // The revisions are saved in the same call as the entities, so the stored revision and
            // the stored data advance together.
            EntitiesManager.CommonEntities.SaveInternal(
                customers, streets,
                null,
                new RmsLocalRevisions(nextRevisions.CustomersRevision, nextRevisions.StreetsRevision));
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "CognitiveComplexity", Justification = "Complex logic")]
        private void RemoveInconsistentCustomerData(ICollection<BrarovoCustomer> customers)
        {
            // A pre-scan so that customers without null entries are skipped and nothing is logged
            // when there is nothing to remove.
            BrarovoCustomer[] badCustomers =
                customers.Where(c => c.Addresses.Contains(null) || c.Phones.Contains(null) || c.Emails.Contains(null)).ToArray();
            if (badCustomers.Length == 0)
            {
                return;
            }

            StringBuilder report = new StringBuilder();
            int count = 0;
            foreach (BrarovoCustomer customer in badCustomers)
            {
                if (customer.Phones.Contains(null))
                {
                    report.AppendFormat("Customer {0} has null phone: {1}", customer.Id,
                            customer.Phones.Select(x => x?.PhoneNumber ?? "null").Join(", "))
                        .AppendLine();
                    // The count adds up removals across all three lists and all customers; a
                    // customer with two null phones and one null email adds 3.
                    count += customer.Phones.RemoveAll(i => i == null);
                }

                if (customer.Addresses.Contains(null))
                {
                    report.AppendFormat("Customer {0} has null address: {1}", customer.Id,
                            customer.Addresses.Select(x => x?.Street.Id.ToString() ?? "null").Join(", "))
                        .AppendLine();
                    count += customer.Addresses.RemoveAll(i => i == null);
                }

                if (customer.Emails.Contains(null))
                {
                    report.AppendFormat("Customer {0} has null email: {1}", customer.Id,
                            customer.Emails.Select(x => x?.Email ?? "null").Join(", "))
                        .AppendLine();
                    count += customer.Emails.RemoveAll(i => i == null);
                }
            }

            logger.LogInformation("[RMS] Removed {0} phones, addresses and emails:{1}{2}", count, Environment.NewLine, report);
        }

        [NotNull] 
        private Brarovo.CashServer.EntitiesManager EntitiesManager => (Brarovo.CashServer.EntitiesManager)entitiesManager;
        
        [NotNull]
        private IReadOnlyCollection<BrarovoStreet> GetMissingStreets([NotNull] ICollection<BrarovoCustomer> customers,
                                                                   [NotNull] ICollection<BrarovoStreet> streets)
        {
            if (customers == null)
            {
                throw new ArgumentNullException(nameof(customers));
            }

            if (streets == null)
            {
                throw new ArgumentNullException(nameof(streets));
            }

            // Enumerable.Except also drops duplicates under the comparer, so a street used by
            // several addresses appears once.
            List<BrarovoStreet> addressStreets = customers
                .SelectMany(c => c.Addresses.Select(a => a.Street))
                .Except(streets, EntityEqualityComparer<BrarovoStreet>.Default)
                .ToList();

            // Both early returns avoid a storage query, and the second avoids building the lookup
            // set, when there is nothing to add.
            if (addressStreets.Count == 0)
            {
                return Array.Empty<BrarovoStreet>();
            }
            
            IReadOnlyCollection<Guid> newStreetIds = EntitiesManager.Storage
                .GetNewStreets(addressStreets.Select(s => s.Id).ToList());

            if (newStreetIds.Count == 0)
            {
                return Array.Empty<BrarovoStreet>();
            }

            // Calling Remove inside the filter both tests membership and ensures each id is
            // returned at most once.
            HashSet<Guid> ids = newStreetIds.ToHashSetImplicit(GuidComparer.Default);

            return addressStreets
                .Where(street => ids.Remove(street.Id))
                .ToList();
        }

        private async Task WaitForMissingRmsEntities([NotNull] IReadOnlyCollection<IEntity> missingRmsEntities)
        {
            if (missingRmsEntities == null)
            {
                throw new ArgumentNullException(nameof(missingRmsEntities));
            }

            // Groups ids by runtime type for the log, for example "Region: id1, id2; City: id3".
            string types = missingRmsEntities
                .GroupBy(e => e.GetType(), e => e.Id.ToString())
                .Select(g => g.Key.Name + ": " + g.Join(", "))
                .Join("; ");

            logger.LogWarning($"[RMS] Waiting for {missingRmsEntities.Count} missing rms entities: {types}");

            // The deferred Return emits one value right away, so the condition is checked before
            // any revision change. Each EntitiesUpdateRevisionChanged checks it again, and
            // FirstAsync completes once every id is present. ApplicationStopping cancels the wait,
            // and the cancellation propagates out of ApplyChanges and the loop.
            await Observable.Merge(
                    EntitiesManager.ServerEntities.EntitiesUpdateRevisionChanged.Select(_ => Unit.Default),
                    Observable.Defer(() =>
                        Observable.Return(Unit.Default)))
                .FirstAsync(_ => missingRmsEntities.Select(e => e.Id)
                    .All(EntitiesManager.ServerEntities.Contains))
                .ToTask(hostApplicationLifetime.ApplicationStopping);

            logger.LogDebug($"[RMS] Received missing {missingRmsEntities.Count} rms entities, continue processing common entities...");
        }

        /// <summary>
        /// Only these service exceptions are turned into null, which makes the loop retry after
        /// DelayOnError. Any other exception ends the loop and surfaces from Dispose.
        /// </summary>
        private async Task<BrdDataLoadingResponse> TryDownloadEntities(RmsLocalRevisions revisions)
        {
            try
            {
                return await GetDownloadingTask(revisions);
            }
            catch (BrarovoServiceConnectionException e)
            {
                logger.LogWarning("[RMS] Server backup getting failed because of lost connection to server (connectionResult: {0}).", e.Result);
                return null;
            }
            catch (BrarovoServiceInternalException e)
            {
                logger.LogError("[RMS] Exception on server ({0}): {1}", e.GetType().Name, e.Message);
                return null;
            }
            catch (BrarovoServiceException e)
            {
                logger.LogError("[RMS] Service method call error ({0}): {1}", e.GetType().Name, e.Message);
                return null;
            }
        }

        private Task<BrdDataLoadingResponse> GetDownloadingTask(RmsLocalRevisions revisions)
        {
            // Read once into a local because the field is volatile. A prefetched task is used even
            // if the connection has since dropped, and clearing the field ensures it is consumed
            // only once.
            Task<BrdDataLoadingResponse> downloadingTask = anticipatoryDownloadingTask;
            if (downloadingTask != null)
            {
                anticipatoryDownloadingTask = null;
                BrdDataLoadingRequest prevRequest = (BrdDataLoadingRequest)downloadingTask.AsyncState;

                return downloadingTask;
            }

            // Without a connection, a completed null result sends the loop into the DelayOnError
            // pause.
            if (rmsConnectionService.ConnectionStatus != ConnectionStatus.Connected)
            {
                return Task.FromResult<BrdDataLoadingResponse>(null);
            }

            // Only the local revisions are sent. The request is also passed as asyncState, so it
            // can be read back from the task's AsyncState.
            BrdDataLoadingRequest request = new BrdDataLoadingRequest(
                customersRevision: null,
                customersLocalRevision: revisions.CustomersRevision,
                streetsRevision: null,
                streetsLocalRevision: revisions.StreetsRevision);

            return ServiceClientFactory.BrdDataLoadingService.GetAllBrdData(request, asyncState: request);
        }

        private void RunAnticipatoryDownloading(RmsLocalRevisions revisions)
        {
            BrdDataLoadingRequest request = new BrdDataLoadingRequest(
                customersRevision: null,
                customersLocalRevision: revisions.CustomersRevision,
                streetsRevision: null,
                streetsLocalRevision: revisions.StreetsRevision);

            // No connection check is made here; any failure surfaces when TryDownloadEntities
            // awaits the task, and the service exceptions caught there become a retry.
            anticipatoryDownloadingTask = ServiceClientFactory
                .BrdDataLoadingService
                .GetAllBrdData(request, asyncState: request);
        }

        /// <summary>
        /// The index counts positions within the filtered sequence, so only the first main item in
        /// each list keeps its flag. Example: phones A (main), B, C (main) filter to [A, C]; A has
        /// index 0 and is kept, and C has index 1 and is cleared.
        /// </summary>
        private static void FixupInvalidCustomers(IEnumerable<BrarovoCustomer> customers)
        {
            foreach (BrarovoCustomer customer in customers)
            {
                // Сброс лишних флагов основных контактов (нужно для корректного удаления записей перед сохранением в БД).

                customer.Phones.Where(p => p.IsMain).ForEach((p, index) =>
                {
                    if (index > 0)
                    {
                        p.IsMain = false;
                    }
                });

                customer.Addresses.Where(a => a.IsMainAddress).ForEach((p, index) =>
                {
                    if (index > 0)
                    {
                        p.IsMainAddress = false;
                    }
                });

                customer.Emails.Where(a => a.IsMain).ForEach((p, index) =>
                {
                    if (index > 0)
                    {
                        p.IsMain = false;
                    }
                });
            }
        }

        /// <summary>
        /// Sets isKnownToRms to true, which keeps HandleChanges from sending these customers back.
        /// A null TimestampId becomes Guid.Empty, and null references stay null through the
        /// IfNotNull lookups. A phone number that fails normalization for the current culture is
        /// kept as received.
        /// </summary>
        private static Customer ConvertFromRms(BrarovoCustomer source, IDeserializationContext cache)
        {
            return new CommonCustomer(
                id: source.Id,
                timestamp: source.Timestamp,
                timestampId: source.TimestampId ?? Guid.Empty,
                isDeleted: source.Deleted,
                isKnownToRms: true,
                name: source.Name,
                surname: source.Surname,
                nick: source.Nick,
                comment: source.Comment,

                cardNumber: source.CardNumber,
                linkedCounteragent: cache.GetServerEntityForIfNotNull<User, Brarovo.Data.User>(source.LinkedCounteragent),
                counteragent: (source.CounteragentInfo != null ? ConvertFromRms(source.CounteragentInfo) : null),
                braratroBizId: source.BraratroBizInfo?.BraratroNetId ?? Guid.Empty,
                inBlackList: source.BlackListInfo != null && source.BlackListInfo.InBlackList,
                blackListReason: source.BlackListInfo?.BlackListReason,
                dateCreated: source.DateCreated,
                marketingSource: cache.GetServerEntityForIfNotNull<MarketingSource, Brarovo.Data.MarketingSource>(source.MarketingSource),
                lastOrderDate: source.LastOrderDate,
                birthDate: source.Birthdate,
                gender: source.Gender.ToEnum(),
                emails: source.Emails.Select(m => new Services.Data.Email(m.Email, m.IsMain, m.Comment)),
                addresses: source.Addresses.Select(a => new Services.Data.Address(
                    a.Line1, a.Line2, a.House, a.Building, a.Flat, a.Entrance, a.Floor,
                    a.Doorphone, a.Index, a.ExternalCartographyId, a.AdditionalInfo,
                    a.Street.Id,
                    cache.GetServerEntityForIfNotNull<Brarovo.CashServer.Data.Entities.Region, Brarovo.Data.Region>(a.Region),
                    a.IsMainAddress)),
                phones: source.Phones.Select(p => new Phone(PhoneUtils.TryNormalize(p.PhoneNumber, Localizer.Culture.Name) ?? p.PhoneNumber, p.IsMain, p.Comment)),
                receivesOrderStatusNotifications: source.ReceivesOrderStatusNotifications,
                receivesLoyaltySystemNotifications: source.ReceivesLoyaltySystemNotifications,
                receivesPromotionalNotifications: source.ReceivesPromotionalNotifications,
                personalDataConsent: source.PersonalDataConsent,
                personalDataStatus: source.PersonalDataStatus.ToFrontStatus(),
                consentDateFrom: source.ConsentDateFrom,
                consentDateTo: source.ConsentDateTo,
                processingDateFrom: source.ProcessingDateFrom,
                processingDateTo: source.ProcessingDateTo);
        }

        /// <summary>
        /// When FullAddress or PublicAuthorityInfo is null, the fields read from it become null
        /// instead of throwing.
        /// </summary>
        private static Services.Data.Counteragent ConvertFromRms(CustomerOrganizationDetailsInfo source)
        {
            CustomerOrganizationDetailsFullAddress fullAddress = source.FullAddress;
            return new Services.Data.Counteragent(
                source.Name,
                source.Code,
                source.Address,
                source.AccountingReasonCode,
                source.RecipientCode,
                source.PublicAuthorityInfo?.ProjectCode,
                source.PublicAuthorityInfo?.TenderCode,
                fullAddress?.PostCode,
                fullAddress?.Country,
                fullAddress?.Region,
                fullAddress?.City,
                fullAddress?.Street,
                fullAddress?.House,
                source.FinanciallyResponsiblePerson);
        }

        /// <summary>
        /// City is resolved with GetServerEntityFor, not the IfNotNull variant used for the
        /// customer references; a null TimestampId yields Guid.Empty, as for customers.
        /// </summary>
        private static CommonStreet ConvertFromRms(Brarovo.Data.Street source, IDeserializationContext cache)
        {
            return new CommonStreet(
                id: source.Id,
                isDeleted: source.Deleted,
                isKnownToRms: true,
                timestamp: source.Timestamp,
                timestampId: source.TimestampId.GetValueOrDefault(),
                name: source.Name,
                city: cache.GetServerEntityFor<Brarovo.CashServer.Data.Entities.CashServerEntities.City, Brarovo.Data.City>(source.City),
                externalId: source.ExternalId);
        }

        /// <summary>
        /// Only entities that are not known to rms are forwarded. Entities saved from downloads
        /// carry isKnownToRms set to true and are skipped.
        /// </summary>
        private void HandleChanges(CommonEntitiesSet e)
        {
            List<Brarovo.Data.Customer> customers = e
                .Customers.Cast<Customer>()
                .Where(c => !c.IsKnownToRms)
                .Select(ServerBackupService.ConvertToRms).ToList();

            List<Brarovo.Data.Street> streets = e
                .Streets.Cast<CommonStreet>()
                .Where(s => !s.IsKnownToRms)
                .Select(ServerBackupService.ConvertToRms).ToList();

            List<CachedEntity> updatedEntities = customers.Concat<CachedEntity>(streets).ToList();
            // Saves that contain only rms-known entities end here without logging or queueing.
            if (updatedEntities.Count == 0)
            {
                return;
            }

            logger.LogInformation(
                "[RMS] Sending {0} customers and {1} streets to rms server: {2}",
                customers.Count,
                streets.Count,
                updatedEntities.Select(entity => entity.Id.ToString()).Join(", "));

            // The update queue sends the entities; this handler only enqueues them.
            cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(updatedEntities);
        }
    }
}
