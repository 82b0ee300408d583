using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The upgrade decides by these comparisons whether stored entities are upgraded, left as they
    /// are or refused as a downgrade, and groups branch rules by Branch.
    /// </summary>
    public class BraratroVersionTests
    {
        [Fact]
        public void VersionsCompareComponentByComponent()
        {
            var older = BraratroVersion.Parse("5.4.1095.0");
            var newer = BraratroVersion.Parse("5.5.5006.0");

            Assert.True(older < newer);
            Assert.True(newer > older);
            Assert.True(BraratroVersion.Parse("5.4.2000.0") >= older);
            Assert.Equal(BraratroVersion.Parse("5.4.1095.0"), older);
        }

        [Fact]
        public void OnlyFourComponentVersionsParse()
        {
            Assert.False(BraratroVersion.TryParse("5.4.1095", out var version));
            Assert.Null(version);
            Assert.False(BraratroVersion.TryParse("5.x.1.0", out _));
            Assert.True(BraratroVersion.TryParse("2.0.37.43635", out version));
            Assert.Equal("2.0", version.Branch);
        }
    }
}
