using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's search type converter (internal, reached through its type): a plug-in's START search is
    /// the server's prefix search; any other value falls back to Equals.
    /// </summary>
    public class V7SearchTypeExtensionsTests
    {
        private static SearchMode FromApi(int apiValue)
        {
            var method = typeof(SearchMode).Assembly.GetType("IxteMex.Api.V7.Extensions.SearchTypeExtensions", true)
                .GetMethod("FromApi", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return (SearchMode)method.Invoke(null, new[] { Enum.ToObject(method.GetParameters()[0].ParameterType, apiValue) });
        }

        [Fact]
        public void StartIsAPrefixSearch()
        {
            Assert.Equal(SearchMode.Prefix, FromApi(0));
        }

        [Fact]
        public void AnyOtherTypeFallsBackToEquals()
        {
            Assert.Equal(SearchMode.Equals, FromApi(7));
        }
    }
}
