using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class AddressNormalizeTests
    {
        [Fact]
        public void OnlyTheFirstMainAddressStaysMain()
        {
            var normalized = new[] { Make("1", false), Make("2", true), Make("3", true) }.Normalize();

            Assert.Equal(new[] { "2", "3", "1" }, normalized.Select(a => a.House));
            Assert.Equal(new[] { true, false, false }, normalized.Select(a => a.IsMain));
            Assert.True(new[] { Make("4", false) }.Normalize().Single().IsMain);
        }

        private static Address Make(string house, bool isMain) =>
            new Address(null, null, house, null, null, null, null, null, null, null, null, Guid.Empty, null, isMain);
    }
}
