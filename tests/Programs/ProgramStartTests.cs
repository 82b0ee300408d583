using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Brarovo.Tests.Programs
{
    /// <summary>
    /// The start rules of the two programs, through their own (internal) code: the console's
    /// command line takes one-dash options, and the service's update waits a bounded number of times.
    /// </summary>
    public class ProgramStartTests
    {
        [Fact]
        public void TheConsoleTakesOneDashOptionsAsTheParserDoesTwoDashOnesAndDropsNulls()
        {
            var method = Type.GetType("Brarovo.CashServer.Console.Program, Brarovo.CashServer.Console", true)
                .GetMethod("EnsureDoubleDashes", BindingFlags.NonPublic | BindingFlags.Static);

            var args = (string[])method.Invoke(null, new object[] { new[] { "-ResetTerminalSynchronization", null, "--HideWindowOnStart", "WaitPreviousInstanceShutdown" } });

            Assert.Equal(new[] { "--ResetTerminalSynchronization", "--HideWindowOnStart", "--WaitPreviousInstanceShutdown" }, args);
        }

        private static Task<bool> EnsureConditionMet(Func<bool> condition, Action<int> retry, int count) =>
            (Task<bool>)Type.GetType("Brarovo.CashServer.Service.Service, Brarovo.CashServer.Service", true)
                .GetMethod("EnsureConditionMetAsync", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { condition, retry, count, TimeSpan.Zero });

        [Fact]
        public async Task TheServiceUpdateGivesUpAfterItsRetriesWhileTheConditionHolds()
        {
            var retries = new List<int>();

            Assert.True(await EnsureConditionMet(() => true, retries.Add, 3));
            Assert.Equal(new[] { 1, 2, 3 }, retries);

            var checks = 0;
            Assert.False(await EnsureConditionMet(() => ++checks < 2, _ => { }, 3));
            Assert.Equal(2, checks);
        }
    }
}
