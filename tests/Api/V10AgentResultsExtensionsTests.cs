using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's result converter (internal, reached through its type): an agent error reaches the plug-in
    /// as an error result with its details, success flag and message, not as an ok result.
    /// </summary>
    public class V10AgentResultsExtensionsTests
    {
        [Fact]
        public void AgentErrorBecomesErrorResultWithDetails()
        {
            var convert = typeof(AgentPostResult).Assembly.GetType("IxteMex.Api.V10.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToApi" && m.GetParameters()[0].ParameterType == typeof(AgentPostResult));
            var error = new AgentErrorResult(Guid.NewGuid(), 0, "pos", null, false, "paper out", 0, 3, "cover open");

            var apiResult = convert.Invoke(null, new object[] { error });

            Assert.Equal("ErrorResult", apiResult.GetType().Name);
            Assert.Equal("cover open", apiResult.GetType().GetProperty("Details").GetValue(apiResult));
            Assert.Equal("paper out", apiResult.GetType().GetProperty("Message").GetValue(apiResult));
            Assert.False((bool)apiResult.GetType().GetProperty("Success").GetValue(apiResult));
        }
    }
}
