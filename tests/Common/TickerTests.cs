using System;
using System.Threading;
using IxteMex.Common.Core;
using Xunit;

namespace Brarovo.Tests.Common
{
    public class TickerTests
    {
        [Fact]
        public void TicksEverySecondInLocalTimeUntilStoppedAndCannotBeRestarted()
        {
            var ticks = 0;
            var firstTick = new ManualResetEventSlim();
            DateTime signalTime = default(DateTime);
            TickerEventHandler onSecond = (s, e) =>
            {
                signalTime = e.SignalTime;
                Interlocked.Increment(ref ticks);
                firstTick.Set();
            };
            Ticker.Instance.SecondElapsed += onSecond;
            try
            {
                Ticker.Instance.Start();
                Assert.True(firstTick.Wait(TimeSpan.FromSeconds(5)));
                Assert.Equal(DateTimeKind.Local, signalTime.Kind);

                Ticker.Instance.Stop();
                Thread.Sleep(300);
                var ticksAtStop = Volatile.Read(ref ticks);
                Ticker.Instance.Start();
                Thread.Sleep(2200);

                Assert.Equal(ticksAtStop, Volatile.Read(ref ticks));
            }
            finally
            {
                Ticker.Instance.SecondElapsed -= onSecond;
            }
        }
    }
}
