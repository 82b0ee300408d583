using System;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class TerminalUpgradeStatusTests
    {
        [Fact]
        public void EveryUpgradeStatusReadsBackAsTheSameStatusAndUnknownOnesAreRefused()
        {
            foreach (TerminalUpgradeStatus status in TerminalUpgradeStatus.VALUES)
            {
                Assert.Same(status, TerminalUpgradeStatus.Parse(status._Value));
            }
            Assert.Equal("TERMINALUPGRADESTATUS_NAME_READY_FOR_AUTO", TerminalUpgradeStatus.READY_FOR_AUTO.NameResId);
            Assert.Throws<ArgumentException>(() => TerminalUpgradeStatus.Parse("ready_for_auto"));
        }
    }
}
