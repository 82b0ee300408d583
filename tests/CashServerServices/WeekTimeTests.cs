using System;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class WeekTimeTests
    {
        [Fact]
        public void EachMomentOfTheWeekHasOneValue()
        {
            // Sunday 2026-12-13 23:30 and the next midnight, which is Monday 00:00, not Sunday 24:00.
            Assert.Equal(new WeekTime(DayOfWeek.Sunday, new TimeSpan(23, 30, 0)), new WeekTime(new DateTime(2026, 12, 13, 23, 30, 0)));
            Assert.Equal(new WeekTime(DayOfWeek.Monday, TimeSpan.Zero), new WeekTime(new DateTime(2026, 12, 14)));
            Assert.Throws<ArgumentOutOfRangeException>(() => new WeekTime(DayOfWeek.Sunday, TimeSpan.FromDays(1)));
        }
    }
}
