using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's cheque task converter (internal, reached through its type): a plug-in's refund cheque
    /// reaches the cash register as a storno sale refund carrying its result sum.
    /// </summary>
    public class V7AgentTasksExtensionsTests
    {
        [Fact]
        public void RefundChequeIsAStornoSaleRefundWithItsSum()
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V7.Extensions.AgentTasksExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.Name == "ChequeTask");
            var taskType = method.GetParameters()[0].ParameterType;
            var task = FormatterServices.GetUninitializedObject(taskType);
            taskType.GetProperty("IsRefund").SetValue(task, true);
            taskType.GetProperty("ResultSum").SetValue(task, 150m);
            taskType.GetProperty("PrepaymentIds").SetValue(task, new List<Guid>());

            var result = (ChequeTask)method.Invoke(null, new[] { task, Guid.NewGuid() });

            Assert.True(result.Storno);
            Assert.Equal(FfdDocumentType.SaleRefund, result.DocumentType);
            Assert.Equal(150m, result.ResultSum);
        }
    }
}
