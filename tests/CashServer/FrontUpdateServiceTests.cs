using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Sync.DataManager;
using Brarovo.CashServer.Sync.LockService;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    public sealed class SyncedTestEntity : SynchronizedFrontEntity
    {
        public SyncedTestEntity(Guid id) : base(id)
        {
        }
    }

    /// <summary>
    /// The front update service (internal, reached through its types): the main cash gives every
    /// change the next sync revision and takes a terminal's change only in its session, at its RMS
    /// revision and on the entity's latest revision; a terminal's exchange sends its queue, takes
    /// the answer and then releases the locks that waited for it.
    /// </summary>
    public class FrontUpdateServiceTests
    {
        private const string Ns = "Brarovo.CashServer.Services.FrontUpdate.";
        private static readonly Assembly Library = typeof(IEntitiesManager).Assembly;
        private readonly Guid terminalId = Guid.NewGuid();
        private readonly Guid deletedId = Guid.NewGuid();
        private readonly ISerializationService serialization = Substitute.For<ISerializationService>();

        public FrontUpdateServiceTests()
        {
            serialization.ToXml(Arg.Any<object>()).Returns("<entity/>");
        }

        [Fact]
        public void MainCashTakesTerminalChangeOnlyInSessionAtRmsRevisionOnLatestEntityRevision()
        {
            var entitiesManager = EntitiesManager(rmsRevision: 3);
            var existing = Substitute.For<ISynchronizedFrontEntity>();
            existing.Id.Returns(Guid.NewGuid());
            existing.SyncRevision.Returns(7);
            var front = entitiesManager.FrontEntities;
            front.GetAllSynchronizedEntities(Arg.Any<Func<ISynchronizedFrontEntity, bool>>())
                .Returns(call => new[] { existing }.Where(call.Arg<Func<ISynchronizedFrontEntity, bool>>() ?? (_ => true)).ToList());
            front.TryGet<IFrontEntity>(existing.Id).Returns(existing);
            var received = new SyncedTestEntity(existing.Id);
            serialization.FromXml("<entity/>", typeof(object), Arg.Any<IDeserializationContext>()).Returns(received);
            var service = MainCash(entitiesManager, Guid.NewGuid());
            var session = (Guid)Call(service, "ConnectToSynchronizationSession", null, Guid.Empty, Guid.Empty, terminalId);

            Assert.Equal("SynchronizationSessionMismatch", FaultOf(() => Synchronize(service, existing.Id, 7, Guid.NewGuid(), 3)));
            Assert.Equal("RmsServerRevisionMismatch", FaultOf(() => Synchronize(service, existing.Id, 7, session, 2)));
            Assert.Equal("EntityRevisionMismatch", FaultOf(() => Synchronize(service, existing.Id, 6, session, 3)));
            front.DidNotReceiveWithAnyArgs().UpdateEntities(null, null, null);

            var answer = Synchronize(service, existing.Id, 7, session, 3);

            front.Received().UpdateEntities(Arg.Is<IReadOnlyCollection<ISynchronizedFrontEntity>>(c => c.Count == 0),
                Arg.Is<IReadOnlyDictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity>>(d => d[existing] == received),
                Arg.Is<IReadOnlyCollection<ISynchronizedFrontEntity>>(c => c.Count == 0));
            // The highest revision was the deletion's 9.
            Assert.Equal(10, received.SyncRevision);
            Assert.Equal(terminalId, received.LastChangedTerminalId);
            // Asked from revision 8: the deletion at 9 goes, the entity at 7 does not.
            var changes = (Array)Get(answer, "UpdatedEntities");
            Assert.Equal(new[] { deletedId }, changes.Cast<object>().Select(c => (Guid)Get(c, "EntityId")));
            Assert.Null(Get(changes.GetValue(0), "SerializedEntity"));
        }

        [Fact]
        public void MainCashLocalChangeTakesNextRevisionBeforeItIsSaved()
        {
            var localTerminalId = Guid.NewGuid();
            var service = MainCash(EntitiesManager(rmsRevision: 0), localTerminalId);
            var entity = new SyncedTestEntity(Guid.NewGuid());
            var savedAt = 0;

            ((Brarovo.CashServer.Services.FrontUpdate.IFrontUpdateService)service).AddUpdatedEntities(new[] { entity }, () => savedAt = entity.SyncRevision);

            Assert.Equal(10, savedAt);
            Assert.Equal(localTerminalId, entity.LastChangedTerminalId);
        }

        [Fact]
        public void TerminalExchangeSendsQueueTakesAnswerAndThenReleasesWaitingLocks()
        {
            var id = Guid.NewGuid();
            var mainEntities = EntitiesManager(rmsRevision: 0);
            var mainAll = new List<ISynchronizedFrontEntity>();
            mainEntities.FrontEntities.GetAllSynchronizedEntities(Arg.Any<Func<ISynchronizedFrontEntity, bool>>())
                .Returns(call => mainAll.Where(call.Arg<Func<ISynchronizedFrontEntity, bool>>() ?? (_ => true)).ToList());
            mainEntities.FrontEntities.When(f => f.UpdateEntities(Arg.Any<IReadOnlyCollection<ISynchronizedFrontEntity>>(),
                    Arg.Any<IReadOnlyDictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity>>(), Arg.Any<IReadOnlyCollection<ISynchronizedFrontEntity>>()))
                .Do(call => mainAll.AddRange(call.ArgAt<IReadOnlyCollection<ISynchronizedFrontEntity>>(0)));
            var mainCopy = new SyncedTestEntity(id);
            var terminalCopy = new SyncedTestEntity(id);
            serialization.FromXml("<entity/>", typeof(object), Arg.Any<IDeserializationContext>()).Returns(mainCopy, terminalCopy);
            var main = MainCash(mainEntities, Guid.NewGuid());

            var terminalEntities = Substitute.For<IEntitiesManager>();
            var local = new SyncedTestEntity(id);
            terminalEntities.FrontEntities.TryGet<IFrontEntity>(id).Returns(local);
            terminalEntities.FrontEntities.GetDeletedSynchronizedFrontEntities().Returns(new Dictionary<Guid, int>());
            var queue = Substitute.For<ISynchronizationDataManager>();
            queue.PeekUpdatingEntities().Returns(new Guid[0], new[] { id });
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(Arg.Any<Type>()).Returns(main);
            var localDevices = Substitute.For<ILocalDevicesService>();
            localDevices.LocalTerminal.Id.Returns(terminalId);
            var terminal = Activator.CreateInstance(Library.GetType(Ns + "FrontUpdateService.TerminalFrontUpdateService", true), provider,
                terminalEntities, Substitute.For<IMainCashService>(), localDevices, Substitute.For<ILockService>(), serialization, queue);
            var holder = Substitute.For<IDeferredLockHolder>();

            Assert.False((bool)Call(terminal, "TryAttachLockHolder", holder));
            Assert.True((bool)Call(terminal, "TryAttachLockHolder", holder));
            holder.Received(1).MarkAttached();
            holder.DidNotReceive().MarkDetached();

            Call(terminal, "Exchange");

            // The main cash's highest revision was the deletion's 9; the answer brings that deletion too.
            Assert.Equal(10, mainCopy.SyncRevision);
            Assert.Equal(terminalId, mainCopy.LastChangedTerminalId);
            terminalEntities.FrontEntities.Received().UpdateEntities(Arg.Any<IReadOnlyCollection<ISynchronizedFrontEntity>>(),
                Arg.Is<IReadOnlyDictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity>>(d => d[local] == terminalCopy),
                Arg.Any<IReadOnlyCollection<ISynchronizedFrontEntity>>());
            Assert.Equal(10, terminalCopy.SyncRevision);
            queue.Received().DequeueUpdatingEntity(id);
            holder.Received(1).MarkDetached();
        }

        private IEntitiesManager EntitiesManager(int rmsRevision)
        {
            var entitiesManager = Substitute.For<IEntitiesManager>();
            entitiesManager.ServerEntities.EntitiesUpdateRevision.Returns(rmsRevision);
            entitiesManager.ServerEntities.TryGet<ITerminal>(terminalId).Returns(Substitute.For<ITerminal>());
            var deleted = new Dictionary<Guid, int> { { deletedId, 9 } };
            entitiesManager.FrontEntities.GetDeletedSynchronizedFrontEntities().Returns(deleted);
            entitiesManager.FrontEntities.GetDeletedSynchronizedFrontEntities(Arg.Any<int>(), Arg.Any<int>())
                .Returns(call => deleted.Where(p => p.Value > call.ArgAt<int>(0) && p.Value < call.ArgAt<int>(1)).ToDictionary(p => p.Key, p => p.Value));
            return entitiesManager;
        }

        /// <summary>The service as the main cash, initialized.</summary>
        private object MainCash(IEntitiesManager entitiesManager, Guid localTerminalId)
        {
            var localDevices = Substitute.For<ILocalDevicesService>();
            localDevices.LocalTerminal.Id.Returns(localTerminalId);
            var part = Activator.CreateInstance(Library.GetType(Ns + "FrontUpdateService.MainCashFrontUpdateService", true),
                entitiesManager, Substitute.For<ILockService>(), localDevices, serialization);
            var mainCashService = Substitute.For<IMainCashService>();
            mainCashService.IsMainCash.Returns(true);
            var service = Activator.CreateInstance(Library.GetType(Ns + "FrontUpdateService.FrontUpdateService", true), mainCashService, part, null);
            Call(service, "Init");
            return service;
        }

        private object Synchronize(object service, Guid entityId, int revision, Guid session, int rmsRevision)
        {
            var wrappers = Array.CreateInstance(Library.GetType(Ns + "UpdatedEntityWrapper", true), 1);
            wrappers.SetValue(New("UpdatedEntityWrapper", ("EntityId", entityId), ("SyncRevision", revision), ("SerializedEntity", "<entity/>")), 0);
            var properties = New("FrontUpdateRequestProperties", ("ClientId", terminalId), ("SynchronizationSessionId", session), ("RmsRevision", rmsRevision));
            return Call(service, "SynchronizeEntities", wrappers, 8, properties);
        }

        private static object New(string type, params (string Name, object Value)[] values)
        {
            var instance = Activator.CreateInstance(Library.GetType(Ns + type, true));
            foreach (var (name, value) in values)
                instance.GetType().GetProperty(name).SetValue(instance, value);
            return instance;
        }

        private static object Get(object instance, string property) => instance.GetType().GetProperty(property).GetValue(instance);

        private static string FaultOf(Action action)
        {
            var fault = Assert.IsAssignableFrom<FaultException>(Record.Exception(action));
            return fault.GetType().GetGenericArguments()[0].Name;
        }

        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
