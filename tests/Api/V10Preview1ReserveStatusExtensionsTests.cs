using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview1's reserve status converter (internal, reached through its type): a new reserve
    /// is an external one to a plug-in, and a status its table lacks throws.
    /// </summary>
    public class V10Preview1ReserveStatusExtensionsTests
    {
        private static object ToApi(ReserveStatus status) =>
            typeof(ReserveStatus).Assembly.GetType("IxteMex.Api.V10Preview1.Extensions.ReserveStatusExtensions", true)
                .GetMethod("ToApiReserveStatus", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { status });

        [Fact]
        public void NewReserveIsExternal()
        {
            Assert.Equal("External", ToApi(ReserveStatus.New).ToString());
        }

        [Fact]
        public void UnmappedStatusThrows()
        {
            var error = Assert.Throws<TargetInvocationException>(() => ToApi(ReserveStatus.Pay));
            Assert.IsType<KeyNotFoundException>(error.InnerException);
        }
    }
}
