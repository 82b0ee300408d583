using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class CommonEntityRevisionTests
    {
        [Fact]
        public void TimestampDecidesAndIdBreaksTies()
        {
            var low = new Guid("00000000-0000-0000-0000-000000000001");
            var high = new Guid("ffffffff-0000-0000-0000-000000000000");

            Assert.True(new CommonEntityRevision(2, low).CompareTo(new CommonEntityRevision(1, high)) > 0);
            Assert.True(new CommonEntityRevision(5, low).CompareTo(new CommonEntityRevision(5, high)) < 0);

            var newest = new[] { new CommonEntityRevision(5, low), new CommonEntityRevision(5, high), default(CommonEntityRevision) }.Max();
            Assert.Equal(new CommonEntityRevision(5, high), newest);
        }
    }
}
