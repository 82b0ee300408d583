using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class DigitStringValueInputModelTests
    {
        [Fact]
        public void AMaskedValueReplacedByAnotherOfTheSameLengthTellsItsListeners()
        {
            var type = typeof(IDigitStringValueInputModel).Assembly.GetType("IxteMex.Model.ValueInput.DigitStringValueInputModel", true);
            var input = (IDigitStringValueInputModel)Activator.CreateInstance(type, true);
            var changes = 0;
            input.ValueChanged += (s, e) => changes++;

            input.SetValue("1234");
            input.SetValue("5678");

            Assert.Equal(2, changes);
            Assert.Equal("5678", input.StringValue);
        }
    }
}
