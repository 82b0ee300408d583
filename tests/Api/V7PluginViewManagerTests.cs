using System;
using System.Reflection;
using Brarovo.CashServer.Services.Api;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's view manager (internal, reached through its type): a manager without a progress callback
    /// serves a background operation and refuses dialogs; a dialog's phone result reaches the plug-in
    /// as the entered text.
    /// </summary>
    public class V7PluginViewManagerTests
    {
        private static readonly Type ManagerType =
            typeof(IInputResult).Assembly.GetType("IxteMex.Api.V7.PluginViewManager", true);

        [Fact]
        public void BackgroundManagerRefusesDialogs()
        {
            var manager = Activator.CreateInstance(ManagerType, new object[] { null });
            var error = Assert.Throws<TargetInvocationException>(() =>
                ManagerType.GetMethod("ShowOkPopup").Invoke(manager, new object[] { "title", "message" }));
            Assert.Equal("It is background operation.", Assert.IsType<InvalidOperationException>(error.InnerException).Message);
        }

        [Fact]
        public void PhoneResultReachesThePluginAsText()
        {
            var convert = ManagerType.GetMethod("ConvertToV7InputResult", BindingFlags.Static | BindingFlags.NonPublic);
            var result = convert.Invoke(null, new object[] { new PhoneInputResult("+100") });
            Assert.Equal("+100", result.GetType().GetProperty("Result").GetValue(result));
        }
    }
}
