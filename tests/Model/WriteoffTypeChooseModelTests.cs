using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class WriteoffTypeChooseModelTests
    {
        [Fact]
        public void AReasonThatAllowsOnlyTheUserMethodOpensWithNoUserAndOkDisabled()
        {
            var removal = Substitute.For<IRemovalTypeChooseModel>();
            removal.SelectedOption.WriteoffType.Returns(WriteoffType.User);
            var type = typeof(IWriteoffTypeChooseModel).Assembly.GetType("IxteMex.Model.WriteoffTypeChooseModel", true);

            var model = (IWriteoffTypeChooseModel)Activator.CreateInstance(type, removal, new List<IOrderItemModel>(), "Waiter");

            Assert.Equal(WriteoffType.User, model.SelectedWriteoffType.WriteoffType);
            Assert.False(model.IsOkEnable);
            Assert.Equal(string.Empty, model.SecondRow);
        }
    }
}
