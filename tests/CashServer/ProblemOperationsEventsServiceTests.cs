using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.CashServer.Services.MainCash;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The problem operations journal (internal, reached through its type): over all terminals it lists
    /// the events of the period, both ends included.
    /// </summary>
    public class ProblemOperationsEventsServiceTests
    {
        [Fact]
        public void AllTerminalsEventsAreThoseOfThePeriodWithBothEnds()
        {
            var begin = new DateTime(2026, 1, 1, 10, 0, 0);
            var end = begin.AddHours(2);
            var events = new[] { begin.AddTicks(-1), begin, begin.AddHours(1), end, end.AddTicks(1) }
                .Select(time => { var e = Substitute.For<ICommonGroup>(); e.DateTime.Returns(time); return e; }).ToList();
            var entitiesManager = Substitute.For<IEntitiesManager>();
            entitiesManager.FrontEntities.GetAll<ICommonGroup>().Returns(events);
            var type = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.Services.ProblemOperationsEventsService", true);
            var service = (IProblemOperationsEventsService)Activator.CreateInstance(type,
                Substitute.For<IMainCashService>(), Substitute.For<IConfigService>(), entitiesManager,
                Substitute.For<ICafeSessionService>(), Substitute.For<ILocalDevicesService>(), null);

            var result = service.GetProblemOperationsEvents(true, begin, end);

            Assert.Equal(events.Skip(1).Take(3), result);
        }
    }
}
