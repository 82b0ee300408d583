using System;
using Brarovo.CashServer.Agent;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server keeps its tokens per terminal apart from the delivery plug-in's store, which
    /// keys its own by the same terminal id; clearing one removes it.
    /// </summary>
    public class AuthenticationTokenStoreTests
    {
        private static object Create(string typeName) =>
            Activator.CreateInstance(typeof(IAuthenticationTokenStore).Assembly.GetType(typeName, true), true);

        [Fact]
        public void CashServerTokensStayApartFromTheDeliveryStoresAndClearAway()
        {
            var store = (IAuthenticationTokenStore)Create("Brarovo.CashServer.Agent.AuthenticationTokenStore");
            var deliveryStore = Create("IxteMex.Api.Delivery.AuthenticationTokenStore");
            var terminalId = Guid.NewGuid();

            store.SaveToken(terminalId, "cash-server-token");
            try
            {
                Assert.Equal("cash-server-token", store.TryLoadStoredToken(terminalId));
                Assert.Null(deliveryStore.GetType().GetMethod("TryLoadStoredToken").Invoke(deliveryStore, new object[] { terminalId }));
            }
            finally
            {
                store.ClearStoredToken(terminalId);
            }

            Assert.Null(store.TryLoadStoredToken(terminalId));
        }
    }
}
