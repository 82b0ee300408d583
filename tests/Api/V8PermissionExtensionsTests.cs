using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's permission check mode converter (internal, reached through its type): a plug-in's mode is
    /// the server's same-named mode; a value the API does not define is refused.
    /// </summary>
    public class V8PermissionExtensionsTests
    {
        private static object ToBrarovo(Func<Type, object> apiValue)
        {
            var method = typeof(PermissionsCheckMode).Assembly.GetType("IxteMex.Api.V8.Extensions.PermissionExtensions", true)
                .GetMethod("ToBrarovoType", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method.Invoke(null, new[] { apiValue(method.GetParameters()[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void AnyIsTheServersAny()
        {
            Assert.Equal(PermissionsCheckMode.Any, ToBrarovo(t => Enum.Parse(t, "Any")));
        }

        [Fact]
        public void AnUndefinedModeIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => ToBrarovo(t => Enum.ToObject(t, 99)));
        }
    }
}
