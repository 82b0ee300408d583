using Brarovo.Framework.Common;
using Brarovo.Input.Processors.Services.Keyboard;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public class TrackFilterMatcherTests
    {
        [Fact]
        public void ASwipeMatchingTheReadersMaskGivesItsTracksAndTypingDoesNot()
        {
            var swipe = TrackFilterMatcher.MatchMask("%*?;#*?", "%B4111^DOE/J^25?;4111=25?", null);

            Assert.Equal("B4111^DOE/J^25", swipe.Track1);
            Assert.Equal("4111=25", swipe.Track2);
            Assert.Equal(string.Empty, swipe.Track3);
            Assert.Null(TrackFilterMatcher.MatchMask("%*?;#*?", "hello", null));
            Assert.Throws<BrarovoException>(() => TrackFilterMatcher.ValidateMask(";#*\\"));
        }

        [Fact]
        public void AStandardSwipeIsToldByItsSentinels()
        {
            var swipe = TrackFilterMatcher.MatchRegex(TrackFilterMatcher.StandardSwipeRegex, ";77?", null);

            Assert.Equal("77", swipe.Track2);
            Assert.Equal(";77?", swipe.RawData);
            Assert.Null(TrackFilterMatcher.MatchRegex(TrackFilterMatcher.StandardSwipeRegex, "77", null));
        }
    }
}
