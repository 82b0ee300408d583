using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's permission check mode converter (internal, reached through its type): a plug-in's
    /// "at least one" mode is the server's Any, its "all permissions" mode the server's All.
    /// </summary>
    public class V9PermissionExtensionsTests
    {
        private static object ToBrarovo(string apiMember)
        {
            var method = typeof(PermissionsCheckMode).Assembly.GetType("IxteMex.Api.V9.Extensions.PermissionExtensions", true)
                .GetMethod("ToBrarovoType", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return method.Invoke(null, new[] { Enum.Parse(method.GetParameters()[0].ParameterType, apiMember) });
        }

        [Fact]
        public void AtLeastOneModeIsTheServersAny()
        {
            Assert.Equal(PermissionsCheckMode.Any, ToBrarovo("AtLeastOneMode"));
            Assert.Equal(PermissionsCheckMode.All, ToBrarovo("AllPermissionsMode"));
        }
    }
}
