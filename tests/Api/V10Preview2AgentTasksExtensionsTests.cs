using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's task converter (internal, reached through its type): a plug-in's direct I/O
    /// task reaches the server as a command of its code and name/value parameters, a cashier id
    /// not given as Guid.Empty.
    /// </summary>
    public class V10Preview2AgentTasksExtensionsTests
    {
        [Fact]
        public void DirectIoTaskCarriesItsCommandAndParameters()
        {
            var convert = typeof(DirectIoTask).Assembly.GetType("IxteMex.Api.V10Preview2.Extensions.AgentTasksExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters()[0].ParameterType.Name == "DirectIoTask");
            var parameters = new Dictionary<string, string> { { "port", "3" } };
            var apiTask = Activator.CreateInstance(convert.GetParameters()[0].ParameterType, "beep", parameters, null, "Ann", null, "77");
            var deviceId = Guid.NewGuid();

            var task = (DirectIoTask)convert.Invoke(null, new[] { apiTask, deviceId });

            Assert.Equal("beep", task.Command.Name);
            Assert.Equal("beep", task.CommandCode);
            var parameter = Assert.Single(task.Parameters);
            Assert.Equal("port", parameter.Name);
            Assert.Equal("3", parameter.Value);
            Assert.Equal(Guid.Empty, task.CashierId);
            Assert.Equal("Ann", task.CashierName);
        }
    }
}
