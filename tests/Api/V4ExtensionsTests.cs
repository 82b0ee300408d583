using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V4's converters (internal, reached through their types): the font's style crosses from the
    /// server's XmlFontStyle, and the write-off flags follow V10's reading of the server's names.
    /// </summary>
    public class V4ExtensionsTests
    {
        private static object Call(string type, string method, object argument) =>
            typeof(WriteoffType).Assembly.GetType("IxteMex.Api.V4.Extensions." + type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new[] { argument });

        [Fact]
        public void FontKeepsItsStyle()
        {
            var font = Call("FontExtensions", "ToApiFont", new XmlFont { FontFamily = "Arial", Size = 12, Style = XmlFontStyle.Italic });

            Assert.Equal("Italic", font.GetType().GetProperty("Style").GetValue(font).ToString());
        }

        [Fact]
        public void WaiterIsSelectedUserAndUserIsDefaultUser()
        {
            Assert.Equal("SelectedUser", Call("WriteoffTypeExtensions", "ToApiWriteoffType", WriteoffType.Waiter).ToString());
            Assert.Equal("DefaultUser", Call("WriteoffTypeExtensions", "ToApiWriteoffType", WriteoffType.User).ToString());
        }
    }
}
