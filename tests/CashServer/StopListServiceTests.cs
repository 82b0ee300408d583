using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The stop list's changes since a revision (Services/StopListServiceBase, internal, through the
    /// terminal's service).
    /// </summary>
    public class StopListServiceTests
    {
        [Fact]
        public void NoBalanceChangedSinceTheRevisionGivesAnEmptyPatchAtThatRevision()
        {
            var factory = Substitute.For<IServiceFactory>();
            factory.FrontEntities.GetAll<IFrontBalance>().Returns(new IFrontBalance[0]);
            factory.FrontEntities.GetAll(Arg.Any<Func<IFrontBalance, bool>>()).Returns(new IFrontBalance[0]);
            using (var service = (IStopListServiceInstance)ServiceFakes.Create("Brarovo.CashServer.Services.StopListServiceTerminal", factory))
            {
                var changes = service.GetChangedStopListItems(5);

                Assert.Empty(changes.CurrentStopListItems);
                Assert.Equal(5, changes.RevisionTo);
            }
        }
    }
}
