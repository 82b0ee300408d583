using System;
using Brarovo.CashServer.Services.Extensions;
using Xunit;

namespace Brarovo.Tests.Localization
{
    /// <summary>
    /// Durations are shown with the hour and minute abbreviations read from the embedded resources.
    /// </summary>
    public class TimeSpanExtensionsTests
    {
        [Fact]
        public void RoundsSecondsAndCarriesIntoTheHour()
        {
            Assert.Equal("28 h 0 min", new TimeSpan(1, 3, 59, 45).ToHourMinutesFormattedString());
        }

        [Fact]
        public void ShowsAtLeastOneMinute()
        {
            Assert.Equal("1 min", TimeSpan.Zero.ToHourMinutesFormattedString());
        }
    }
}
