using System;
using Brarovo.CashServer.Data.EmployeesSchedule;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>A front entity made without an id (a singleton the service creates, then saves) has one of its own.</summary>
    public class FrontEntityIdTests
    {
        [Fact]
        public void ANewScheduleHasItsOwnId()
        {
            var first = new Schedule();
            Assert.NotEqual(Guid.Empty, first.Id);
            Assert.NotEqual(first.Id, new Schedule().Id);
        }
    }
}
