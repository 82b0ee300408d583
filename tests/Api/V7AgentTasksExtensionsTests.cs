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
    /// reaches the cash register as a storno sale refund carrying its result sum, and each sale keeps
    /// its marking code and comment.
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

        [Fact]
        public void SaleMarkingCodeAndCommentReachTheCashRegister()
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V7.Extensions.AgentTasksExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.Name == "ChequeTask");
            var taskType = method.GetParameters()[0].ParameterType;
            var task = FormatterServices.GetUninitializedObject(taskType);
            taskType.GetProperty("PrepaymentIds").SetValue(task, new List<Guid>());
            var salesType = taskType.GetProperty("Sales").PropertyType;
            var saleType = salesType.GetGenericArguments()[0];
            var sale = Activator.CreateInstance(saleType, "Tea", "1", 10m, 1m, null, 1, 0m, 0m, 0m, 10m, null);
            saleType.GetProperty("CommodityMark").SetValue(sale, "0104600000000001");
            saleType.GetProperty("Comment").SetValue(sale, "no sugar");
            var sales = (System.Collections.IList)Activator.CreateInstance(salesType);
            sales.Add(sale);
            taskType.GetProperty("Sales").SetValue(task, sales);

            var result = (ChequeTask)method.Invoke(null, new[] { task, Guid.NewGuid() });

            Assert.Equal("0104600000000001", result.Sales.Single().CommodityMark);
            Assert.Equal("no sugar", result.Sales.Single().Comment);
        }
    }
}
