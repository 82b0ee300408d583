using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    public class CashChequeServiceTests
    {
        static CashChequeServiceTests()
        {
            // The cheque's common data reads the terminal and settings through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void APayInOutChequeIsLaidOutForTheLocalTerminal()
        {
            ServiceFactory.Instance.LocalDevices.LocalTerminal.FriendlyName.Returns("Terminal 7");

            var markup = new CashChequeService().GetPayInOutMarkup(Substitute.For<ICashRegister>(), Substitute.For<IPayInOutEvent>());

            Assert.Equal("Terminal 7", (string)markup.Element("pair").Attribute("left"));
        }
    }
}
