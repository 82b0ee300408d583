using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's order item status (internal, reached through its type): the item's timestamps are read in
    /// lifecycle order (printed, cooking started, cooked, served) and the first one missing decides.
    /// </summary>
    public class V8BaseOrderItemExtensionsTests
    {
        private static readonly DateTime T = new DateTime(2024, 5, 1, 12, 0, 0);

        private static string Status(DateTime? print, DateTime? cookingStart, DateTime? cookingFinish, DateTime? serve)
        {
            var method = typeof(PermissionsCheckMode).Assembly.GetType("IxteMex.Api.V8.Extensions.BaseOrderItemExtensions", true)
                .GetMethod("CalculateOrderItemStatus", BindingFlags.Static | BindingFlags.NonPublic,
                    null, new[] { typeof(DateTime?), typeof(DateTime?), typeof(DateTime?), typeof(DateTime?) }, null);
            return method.Invoke(null, new object[] { print, cookingStart, cookingFinish, serve }).ToString();
        }

        [Fact]
        public void AnItemNeverPrintedIsNewWhateverItsLaterTimes()
        {
            Assert.Equal("NEW", Status(null, T, T, T));
        }

        [Fact]
        public void AnItemStartedButNotCookedIsSentToCookEvenIfServed()
        {
            Assert.Equal("SENT_TO_COOK", Status(T, T, null, T));
        }

        [Fact]
        public void AnItemWithEveryTimeIsServed()
        {
            Assert.Equal("SERVED", Status(T, T, T, T));
        }
    }
}
