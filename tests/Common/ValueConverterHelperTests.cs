using System.Reflection;
using IxteMex.Common.Core;
using Xunit;

namespace Brarovo.Tests.Common
{
    /// <summary>
    /// 018's visibility converters' parameter (internal helper, reached through its type).
    /// </summary>
    public class ValueConverterHelperTests
    {
        [Fact]
        public void FalseParameterMakesFalseVisible()
        {
            var method = typeof(Ticker).Assembly.GetType("IxteMex.Common.ValueConverters.ValueConverterHelper", true)
                .GetMethod("TrueIsVisible", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.False((bool)method.Invoke(null, new object[] { false }));
        }
    }
}
