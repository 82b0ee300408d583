using System;
using System.Reflection;
using Xunit;
using ServerUserType = Brarovo.Data.UserType;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's user type converter (internal, reached through its type): each server flag is mapped
    /// on its own, so a front and API user is both, and no back-office user, to a V9 plug-in.
    /// </summary>
    public class V9UserTypeExtensionsTests
    {
        [Fact]
        public void FrontAndApiFlagsAreBothMapped()
        {
            var result = typeof(ServerUserType).Assembly.GetType("IxteMex.Api.V9.Extensions.UserTypeExtensions", true)
                .GetMethod("ToApiUserType", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { ServerUserType.FRONT | ServerUserType.API });

            var front = Convert.ToInt32(Enum.Parse(result.GetType(), "Front"));
            var api = Convert.ToInt32(Enum.Parse(result.GetType(), "Api"));
            var backOffice = Convert.ToInt32(Enum.Parse(result.GetType(), "BackOffice"));
            Assert.Equal(front | api, Convert.ToInt32(result));
            Assert.Equal(0, Convert.ToInt32(result) & backOffice);
        }
    }
}
