using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Model.Hardware;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class HardwareExtensionsTests
    {
        [Fact]
        public void EncashmentSetupOfACashRegisterRoundTripsBetweenServerDataAndTheEditor()
        {
            foreach (var setup in new[] { Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL, Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN, Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN })
                Assert.Same(setup, setup.ConvertTo().ConvertTo());

            Assert.Equal(CashRegisterCloseEncashmentSetup.Partial, Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL.ConvertTo());
        }

        [Fact]
        public void ComPortIsTheComTypeAndEthernetIsTcpip()
        {
            Assert.Equal(CashRegisterPortType.Com, Brarovo.Data.ConnectionInterface.COM.ToPortType());
            Assert.Equal(CashRegisterPortType.Tcpip, Brarovo.Data.ConnectionInterface.ETHERNET.ToPortType());
            Assert.Same(Brarovo.Data.ConnectionInterface.ETHERNET, CashRegisterPortType.Tcpip.ToConnectionInterface());
        }
    }
}
