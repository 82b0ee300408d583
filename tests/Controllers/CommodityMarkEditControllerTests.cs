using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Controllers;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class CommodityMarkEditControllerTests
    {
        // A mark is found among the correction item's codes only by a code flagged as a marking code.
        [Theory]
        [InlineData(IdentifierCodeFlags.MarkingCode | IdentifierCodeFlags.SendToFiscal, true)]
        [InlineData(IdentifierCodeFlags.Gtin | IdentifierCodeFlags.SendToFiscal, false)]
        public void CorrectionItemHoldsTheMarkOnlyAsAMarkingCode(IdentifierCodeFlags flags, bool expected)
        {
            var item = Substitute.For<ICorrectionChequeItemModel>();
            item.Codes = new List<IReadOnlyList<OrderItemIdentifierCode>>
            {
                new[] { new OrderItemIdentifierCode(Guid.NewGuid(), new IdentifierCode("0104600439931256"), flags) }
            };
            var model = Substitute.For<ICommodityMarkEditModel>();
            model.CurrentCorrectionChequeItem.Returns(item);

            var controller = FormatterServices.GetUninitializedObject(typeof(CommodityMarkEditController));
            typeof(CommodityMarkEditController).GetField("model", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, model);
            var contains = (bool)typeof(CommodityMarkEditController)
                .GetMethod("IsCorrectionChequeItemContainsMark", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(controller, new object[] { "0104600439931256" });

            Assert.Equal(expected, contains);
        }
    }
}
