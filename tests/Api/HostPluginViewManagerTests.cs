using System;
using System.Reflection;
using Brarovo.CashServer.Services.Api;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The host's view manager is V4-V6's progress bar too: a message reaches the callback it was
    /// made with, a null message is refused.
    /// </summary>
    public class HostPluginViewManagerTests
    {
        [Fact]
        public void ProgressMessageReachesTheCallbackAndNullIsRefused()
        {
            var type = typeof(IInputResult).Assembly.GetType("IxteMex.Api.PluginViewManager", true);
            string shown = null;
            var manager = Activator.CreateInstance(type, new object[] { (Action<string>)(m => shown = m) });
            var changeMessage = type.GetMethod("ChangeMessage");

            changeMessage.Invoke(manager, new object[] { "Paying..." });
            Assert.Equal("Paying...", shown);
            var error = Assert.Throws<TargetInvocationException>(() => changeMessage.Invoke(manager, new object[] { null }));
            Assert.IsType<ArgumentNullException>(error.InnerException);
        }
    }
}
