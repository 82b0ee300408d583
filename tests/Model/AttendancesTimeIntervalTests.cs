using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class AttendancesTimeIntervalTests
    {
        // The interval models are internal to the library; they are reached by name as ModelFactory builds them.
        private static IAttendancesTimeIntervalModel Create(string name, params object[] args) =>
            (IAttendancesTimeIntervalModel)Activator.CreateInstance(
                typeof(IAttendancesTimeIntervalModel).Assembly.GetType("IxteMex.Model.TimeManagement." + name, true), args);

        [Fact]
        public void AnAccountingDayRunsADayFromItsBeginAndCanStepToItsNeighbours()
        {
            var begin = new DateTime(2026, 3, 29, 5, 30, 0);
            var day = Create("DayAttendancesTimeIntervalModel", begin, true);

            Assert.Equal(new DateTime(2026, 3, 30, 5, 30, 0), day.End);
            Assert.Equal(begin.Date, day.Day);
            Assert.True(day.CanNavigateToOtherInterval);
        }

        [Fact]
        public void AClosedOperationalDayIsAnEmptyIntervalWithNoNavigation()
        {
            var now = new DateTime(2026, 3, 29, 23, 0, 0);
            var closed = Create("CloseOperationalDayAttendancesTimeIntervalModel", now);

            Assert.Equal(now, closed.End);
            Assert.False(closed.CanNavigateToOtherInterval);
            Assert.True(closed.IsOperationalDayExplicit);
        }
    }
}
