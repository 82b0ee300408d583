using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's cheque task converter (internal, reached through its type): a plug-in's cheque without an
    /// id gets one and keeps its order and table; a line's agent kind goes to V6's by name.
    /// </summary>
    public class V6AgentTasksExtensionsTests
    {
        private static readonly Type Extensions = typeof(ChequeSale).Assembly.GetType("IxteMex.Api.V6.Extensions.AgentTasksExtensions", true);

        [Fact]
        public void ChequeWithoutIdGetsOneAndKeepsItsOrderAndTable()
        {
            var method = Extensions.GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.Name == "ChequeTask");
            var taskType = method.GetParameters()[0].ParameterType;
            var task = FormatterServices.GetUninitializedObject(taskType);
            var orderId = Guid.NewGuid();
            taskType.GetProperty("OrderId").SetValue(task, orderId);
            taskType.BaseType.GetProperty("TableNum").SetValue(task, 7);

            var result = (ChequeTask)method.Invoke(null, new[] { task, Guid.NewGuid() });

            Assert.NotNull(result.Id);
            Assert.Equal(orderId, result.OrderId);
            Assert.Equal(7, result.TableNum);
        }

        [Fact]
        public void AgentKindGoesToV6sAndAKindV6LacksIsRefused()
        {
            var method = Extensions.GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToApi" && m.GetParameters()[0].ParameterType == typeof(ChequeSale.ChequeTransferType));

            Assert.Equal("SalePoint", method.Invoke(null, new object[] { ChequeSale.ChequeTransferType.SalePoint }).ToString());
            var error = Assert.Throws<TargetInvocationException>(() => method.Invoke(null, new object[] { ChequeSale.ChequeTransferType.Sale }));
            Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
        }
    }
}
