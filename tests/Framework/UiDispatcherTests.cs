using System.Threading;
using System.Windows.Threading;
using Brarovo.Framework.Common;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public class UiDispatcherTests
    {
        [Fact]
        public void ExecuteFromAnotherThreadRunsOnTheUiThread()
        {
            Thread ui = null, ranOn = null;
            using (var ready = new ManualResetEventSlim())
            {
                ui = new Thread(() => { UiDispatcher.Execute(() => { }); ready.Set(); Dispatcher.Run(); }) { IsBackground = true };
                ui.Start();
                ready.Wait();
            }
            UiDispatcher.Execute(() => ranOn = Thread.CurrentThread);
            Assert.Same(ui, ranOn);
        }
    }
}
