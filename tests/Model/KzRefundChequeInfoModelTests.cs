using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class KzRefundChequeInfoModelTests
    {
        [Fact]
        public void InputOfAPastReceiptWithEveryFieldFilledIsValid()
        {
            // The model is internal; it is reached through its type.
            var model = (IKzRefundChequeInfoModel)Activator.CreateInstance(typeof(IKzRefundChequeInfoModel).Assembly
                .GetType("IxteMex.Model.KzRefundChequeInfoModel", true), true);
            Assert.False(model.IsValidInput);

            model.Offline = false;
            model.FiscalSign = "1234567890";
            model.RegistrationNumber = "010102030405";
            model.Date = DateTime.Today.AddDays(-1);
            model.TimeOfDay = TimeSpan.FromHours(12);
            model.Sum = 150m;

            Assert.True(model.IsValidInput);
        }
    }
}
