using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's cheque converters (reached through their types): a server cheque handed to a plug-in and back
    /// keeps its texts as markup and an absent discount sum stays absent.
    /// </summary>
    public class V9ChequeTaskExtensionsTests
    {
        private static MethodInfo Method(string type, string name, Func<MethodInfo, bool> match)
        {
            return typeof(Brarovo.Data.ChequeTask).Assembly.GetType(type, true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public).Single(m => m.Name == name && match(m));
        }

        [Fact]
        public void RoundTripKeepsTextsAsMarkupAndNoDiscountSum()
        {
            var task = new Brarovo.Data.ChequeTask(Guid.NewGuid(), Guid.NewGuid(), null, false, false, 150m, Guid.NewGuid())
            {
                ResultSum = 150m,
                DiscountSum = null,
                EInvoiceType = Brarovo.CashServer.Services.Data.EInvoiceType.UA,
                TextAfterCheque = new XElement("after", "thanks"),
                TextBeforeCheque = new XElement("before")
            };

            var api = Method("IxteMex.Api.V9.Extensions.ChequeTaskExtensions", "ConvertToApi", m => true).Invoke(null, new object[] { task });
            var back = (Brarovo.Data.ChequeTask)Method("IxteMex.Api.V9.Extensions.AgentTasksExtensions", "ConvertToBrarovo",
                    m => m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType == api.GetType())
                .Invoke(null, new[] { api, Guid.NewGuid() });

            Assert.Equal("<after>thanks</after>", back.TextAfterChequeString);
            Assert.Null(back.DiscountSum);
        }
    }
}
