namespace Brarovo.CashServer.Services
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services.CommonEntities;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;

    using BrarovoCustomer = Brarovo.Data.Customer;
    using BrarovoStreet = Brarovo.Data.Street;
    using CommonCustomer = Brarovo.CashServer.Data.Entities.Common.Customer;
    using CommonStreet = Brarovo.CashServer.Data.Entities.Common.Street;
    using Counteragent = Brarovo.CashServer.Services.Data.Counteragent;

    /// <summary>
    /// The server backup of the terminal's entities: at its initial synchronization the terminal takes
    /// the backup of its group from the office server (frontUpdate's getBackup, from the local
    /// revisions of the customers and streets it holds) and saves its customers and streets as the
    /// common entities' synchronization with the office server does. Holds the conversion of the common
    /// customers and streets to the rms server's form, the reverse of
    /// CommonEntitiesRmsSynchronization.ConvertFromRms.
    /// </summary>
    internal sealed class ServerBackupService : IServerBackupService
    {
        /// <summary>
        /// After this wait for the backup the caller is told that the restore runs long. The value
        /// is our choice: no file gives it.
        /// </summary>
        private static readonly TimeSpan LongLoadDelay = TimeSpan.FromSeconds(5);

        private readonly ILogger<ServerBackupService> logger;
        private readonly IEntitiesManager entitiesManager;
        private readonly IConfigService configService;
        private readonly IServiceClientFactory serviceClientFactory;
        private readonly IServiceProvider serviceProvider;
        private readonly CancellationTokenSource disposing = new CancellationTokenSource();

        public ServerBackupService(
            ILogger<ServerBackupService> logger,
            IEntitiesManager entitiesManager,
            IConfigService configService,
            IServiceClientFactory serviceClientFactory,
            IServiceProvider serviceProvider)
        {
            this.logger = logger;
            this.entitiesManager = entitiesManager;
            this.configService = configService;
            this.serviceClientFactory = serviceClientFactory;
            // The common entities' synchronization is taken when a restore runs: it needs the cash
            // server, which needs this service.
            this.serviceProvider = serviceProvider;
        }

        public void Init()
        {
            // Nothing to prepare: the restore runs within RestoreIfNeeded, which the start-up calls
            // once the server entities are loaded.
        }

        /// <summary>
        /// Ends a restore still waiting for the office server.
        /// </summary>
        public void Dispose()
        {
            disposing.Cancel();
        }

        /// <summary>
        /// Needed at the initial synchronization (<paramref name="forceSync"/>: the terminal had no
        /// server entities before this start). The backup's reserves and deliveries are not taken in:
        /// no code converts the office server's Reserve or Delivery into the cash server's entities.
        /// </summary>
        public void RestoreIfNeeded(bool forceSync, Action changeStateIfLongLoad, CancellationToken token)
        {
            if (!forceSync)
            {
                return;
            }

            using (CancellationTokenSource cancel = CancellationTokenSource.CreateLinkedTokenSource(token, disposing.Token))
            {
                // -1 is the revision of entities never received; the request tells it by null.
                RmsLocalRevisions knownRevisions = entitiesManager.CommonEntities.GetRmsServerLocalRevision();
                var request = new FrontEntitiesBackupRequest((configService.Group.Current as IRmsCompatible<Brarovo.Data.Group>).NullSafeConvertTo())
                {
                    CustomersKnownLocalRevision = knownRevisions.CustomersRevision == CommonEntitiesRmsSynchronization.InitialRmsRevision
                        ? null
                        : knownRevisions.CustomersRevision,
                    StreetsKnownLocalRevision = knownRevisions.StreetsRevision == CommonEntitiesRmsSynchronization.InitialRmsRevision
                        ? null
                        : knownRevisions.StreetsRevision
                };

                FrontEntitiesBackup backup = TryDownloadBackup(request, changeStateIfLongLoad, cancel.Token);
                if (backup == null)
                {
                    return;
                }

                logger.LogInformation("[RMS] Server backup received: {0} customers, {1} streets, {2} reserves, {3} deliveries",
                    backup.Customers.Count, backup.Streets.Count, backup.Reserves.Count, backup.Deliveries.Count);

                var nextRevisions = new RmsLocalRevisions(
                    backup.CustomersLocalRevision ?? knownRevisions.CustomersRevision,
                    backup.StreetsLocalRevision ?? knownRevisions.StreetsRevision);
                serviceProvider.GetRequiredService<ICommonEntitiesRmsSynchronization>().ApplyChanges(backup.Customers, backup.Streets, knownRevisions, nextRevisions)
                    .Wait(cancel.Token);
            }
        }

        /// <summary>
        /// Connection, server-side and call errors are logged and give null: the terminal starts
        /// without the restore.
        /// </summary>
        private FrontEntitiesBackup TryDownloadBackup(FrontEntitiesBackupRequest request, Action changeStateIfLongLoad, CancellationToken token)
        {
            Task<FrontEntitiesBackup> downloading = serviceClientFactory.FrontUpdateService.GetBackup(request, request);
            if (Task.WaitAny(new Task[] { downloading }, (int)LongLoadDelay.TotalMilliseconds, token) < 0)
            {
                changeStateIfLongLoad();
                Task.WaitAny(new Task[] { downloading }, token);
            }

            try
            {
                return downloading.GetAwaiter().GetResult();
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

        public static BrarovoCustomer ConvertToRms(CommonCustomer source)
        {
            // Brarovo.Data.Customer has only its protected constructor: built as the deserializer builds it.
            var result = (BrarovoCustomer)Activator.CreateInstance(typeof(BrarovoCustomer), true);
            result.Id = source.Id;
            result.Deleted = source.IsDeleted;
            result.Timestamp = source.Timestamp;
            result.TimestampId = source.TimestampId == Guid.Empty ? null : source.TimestampId;
            result.Name = source.Name;
            result.Surname = source.Surname;
            result.Nick = source.Nick;
            result.Comment = source.Comment;
            result.CardNumber = source.CardNumber;
            result.LinkedCounteragent = (source.LinkedCounteragent as IRmsCompatible<Brarovo.Data.User>).NullSafeConvertTo();
            result.CounteragentInfo = source.Counteragent != null ? ConvertToRms(source.Counteragent) : null;
            result.BraratroBizInfo = source.BraratroBizId != Guid.Empty ? new Brarovo.Data.CustomerBraratroNetInfo(source.BraratroBizId) : null;
            result.BlackListInfo = source.InBlackList || source.BlackListReason != null
                ? new Brarovo.Data.BlackListInfo(source.BlackListReason) { InBlackList = source.InBlackList }
                : null;
            result.DateCreated = source.DateCreated;
            result.MarketingSource = (source.MarketingSource as IRmsCompatible<Brarovo.Data.MarketingSource>).NullSafeConvertTo();
            result.LastOrderDate = source.LastOrderDate;
            result.Birthdate = source.BirthDate;
            result.Gender = source.Gender.ToServerStatus();
            result.Emails.AddRange(source.Emails.Select(m => new Brarovo.Data.CustomerEmail(m.Value, m.Comment, m.IsMain)));
            result.Addresses.AddRange(source.Addresses.Select(a => new Brarovo.Data.Address(
                a.IsMain, a.Line1, a.Line2, a.House, a.Building, a.Flat, a.Entrance, a.Floor, a.Doorphone, a.AdditionalInfo,
                ConvertToRms((CommonStreet)a.GetStreet()),
                (a.Region as ServerEntity)?.CreatePersistedEntityWithCommonFields<Brarovo.Data.Region>(),
                a.ExternalCartographyId, a.Index, a.Title, a.Subtitle, a.Distance)));
            result.Phones.AddRange(source.Phones.Select(p => new Brarovo.Data.CustomerPhone(p.Number, p.Comment, p.IsMain)));
            result.ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
            result.ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
            result.ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
            result.PersonalDataConsent = source.PersonalDataConsent;
            result.PersonalDataStatus = source.PersonalDataStatus.ToServerStatus();
            result.ConsentDateFrom = source.ConsentDateFrom;
            result.ConsentDateTo = source.ConsentDateTo;
            result.ProcessingDateFrom = source.ProcessingDateFrom;
            result.ProcessingDateTo = source.ProcessingDateTo;
            return result;
        }

        public static BrarovoStreet ConvertToRms(CommonStreet source)
        {
            return new BrarovoStreet(source.Id, source.Name, (source.City as IRmsCompatible<Brarovo.Data.City>).NullSafeConvertTo())
            {
                Deleted = source.IsDeleted,
                Timestamp = source.Timestamp,
                TimestampId = source.TimestampId,
                ExternalId = source.ExternalId
            };
        }

        private static Brarovo.Data.CustomerOrganizationDetailsInfo ConvertToRms(Counteragent source)
        {
            return new Brarovo.Data.CustomerOrganizationDetailsInfo(source.Name)
            {
                Code = source.Code,
                Address = source.Address,
                AccountingReasonCode = source.AccountingReasonCode,
                RecipientCode = source.RecipientCode,
                FinanciallyResponsiblePerson = source.FinanciallyResponsiblePerson,
                PublicAuthorityInfo = new Brarovo.Data.CustomerPublicOrganizationDetailsInfo
                {
                    ProjectCode = source.PublicOrganizationProjectCode,
                    TenderCode = source.PublicOrganizationTenderCode
                },
                FullAddress = new Brarovo.Data.CustomerOrganizationDetailsFullAddress
                {
                    PostCode = source.FullAddressPostCode,
                    Country = source.FullAddressCountry,
                    Region = source.FullAddressRegion,
                    City = source.FullAddressCity,
                    Street = source.FullAddressStreet,
                    House = source.FullAddressHouse
                }
            };
        }
    }
}
