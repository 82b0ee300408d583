using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using FrontEntitiesBackup = Brarovo.Data.FrontEntitiesBackup;
using FrontEntitiesBackupRequest = Brarovo.Data.FrontEntitiesBackupRequest;
using IServiceClientFactory = Brarovo.Data.IServiceClientFactory;
using Microsoft.Extensions.Logging.Abstractions;
using NSubstitute;
using Xunit;
using CommonCustomer = Brarovo.CashServer.Data.Entities.Common.Customer;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// ServerBackupService (internal, reached through its type): the restore at the initial synchronization,
    /// and ConvertToRms, a common customer in the rms server's form.
    /// </summary>
    public class ServerBackupServiceTests
    {
        private static Brarovo.Data.Customer ConvertToRms(CommonCustomer customer)
        {
            MethodInfo method = typeof(IServerBackupService).Assembly
                .GetType("Brarovo.CashServer.Services.ServerBackupService", true)
                .GetMethod("ConvertToRms", new[] { typeof(CommonCustomer) });
            return (Brarovo.Data.Customer)method.Invoke(null, new object[] { customer });
        }

        private static CommonCustomer Customer(Guid timestampId, Guid braratroBizId, bool inBlackList, string blackListReason) =>
            new CommonCustomer(Guid.NewGuid(), 5, timestampId, false, false, "Ann", null, null, null, null, null, null, braratroBizId,
                inBlackList, blackListReason, null, null, null, null, Gender.NotSelected, new Email[0], new Address[0],
                new[] { new Phone("+100", true, "home") }, false, false, false, null, default(PersonalDataStatus), null, null, null, null);

        [Fact]
        public void PlainCustomerHasNoTimestampIdBraratroInfoOrBlackListInfo()
        {
            Brarovo.Data.Customer result = ConvertToRms(Customer(Guid.Empty, Guid.Empty, false, null));

            Assert.Null(result.TimestampId);
            Assert.Null(result.BraratroBizInfo);
            Assert.Null(result.BlackListInfo);
            Assert.Equal("+100", Assert.Single(result.Phones).PhoneNumber);
        }

        [Fact]
        public void BlackListedCustomerKeepsFlagReasonAndIds()
        {
            Guid timestampId = Guid.NewGuid(), bizId = Guid.NewGuid();
            Brarovo.Data.Customer result = ConvertToRms(Customer(timestampId, bizId, true, "debt"));

            Assert.Equal(timestampId, result.TimestampId);
            Assert.Equal(bizId, result.BraratroBizInfo.BraratroNetId);
            Assert.True(result.BlackListInfo.InBlackList);
            Assert.Equal("debt", result.BlackListInfo.BlackListReason);
        }

        [Fact]
        public void InitialSynchronizationAsksTheBackupFromTheKnownLocalRevisions()
        {
            var assembly = typeof(IServerBackupService).Assembly;
            Type type = assembly.GetType("Brarovo.CashServer.Services.ServerBackupService", true);
            object synchronization = assembly.GetType("Brarovo.CashServer.Services.CommonEntities.CommonEntitiesRmsSynchronization", true)
                .GetConstructors()[0].Invoke(new object[5]);
            var entitiesManager = Substitute.For<IEntitiesManager>();
            entitiesManager.CommonEntities.GetRmsServerLocalRevision().Returns(new RmsLocalRevisions(7, -1));
            var clients = Substitute.For<IServiceClientFactory>();
            FrontEntitiesBackupRequest request = null;
            clients.FrontUpdateService.GetBackup(Arg.Do<FrontEntitiesBackupRequest>(r => request = r), Arg.Any<object>(), Arg.Any<TimeSpan?>())
                .Returns(Task.FromResult((FrontEntitiesBackup)Activator.CreateInstance(typeof(FrontEntitiesBackup), true)));
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(assembly.GetType("Brarovo.CashServer.Services.CommonEntities.ICommonEntitiesRmsSynchronization", true)).Returns(synchronization);
            var service = (IServerBackupService)Activator.CreateInstance(type, Activator.CreateInstance(typeof(NullLogger<>).MakeGenericType(type)),
                entitiesManager, Substitute.For<IConfigService>(), clients, provider);

            service.RestoreIfNeeded(true, () => { }, CancellationToken.None);

            Assert.Equal(7, request.CustomersKnownLocalRevision);
            Assert.Null(request.StreetsKnownLocalRevision);
        }
    }
}
