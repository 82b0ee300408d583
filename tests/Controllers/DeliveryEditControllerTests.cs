using System.Reflection;
using System.Runtime.Serialization;
using IxteMex.Controllers.Interfaces;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class DeliveryEditControllerTests
    {
        // A delivery being cancelled is checked against the validity taken before its save, once
        // that is computed, not against the model (which is not read then).
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void ACancelledDeliveryIsCheckedAgainstItsCachedValidity(bool cachedValid, bool throws)
        {
            var type = typeof(IDeliveryEditController).Assembly.GetType("IxteMex.Controllers.DeliveryEditController");
            var controller = FormatterServices.GetUninitializedObject(type);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            type.GetField("cacheIsValidDeliveryDataInput", flags).SetValue(controller, (true, cachedValid));

            var check = type.GetMethod("CheckIsValidInput", flags);
            var error = Record.Exception(() => check.Invoke(controller, new object[] { true }));

            Assert.Equal(throws, error?.InnerException is System.InvalidOperationException);
            if (!throws) Assert.Null(error);
        }
    }
}
