using System;
using Brarovo.CashServer.Services.Core;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class DateIntervalTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 13);

        private static DateInterval Hours(int from, int to) => new DateInterval(Day.AddHours(from), Day.AddHours(to));

        [Fact]
        public void TouchingIntervalsDoNotIntersectButMeetInAZeroLengthInterval()
        {
            Assert.False(Hours(10, 11).IntersectWith(Hours(11, 12)));
            Assert.Equal(TimeSpan.Zero, Hours(10, 11).IntersectionLength(Hours(11, 12)));
            Assert.Equal(Hours(11, 11), Hours(10, 11).Intersection(Hours(11, 12)));
        }

        [Fact]
        public void OverlapIsTheLaterBeginToTheEarlierEnd()
        {
            Assert.Equal(Hours(11, 12), Hours(10, 12).Intersection(Hours(11, 13)));
            Assert.Equal(TimeSpan.FromHours(1), Hours(10, 12).IntersectionLength(Hours(11, 13)));
            Assert.Null(Hours(10, 11).Intersection(Hours(12, 13)));
        }
    }
}
