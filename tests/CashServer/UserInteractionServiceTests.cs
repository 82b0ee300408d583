using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core.Interfaces;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The operator dialogs the cash server asks (internal, reached through its type), shown by the
    /// front's message box: a confirmation closed by its timeout answers the given default.
    /// </summary>
    public class UserInteractionServiceTests
    {
        [Fact]
        public void AConfirmationClosedByItsTimeoutAnswersItsDefault()
        {
            var messageBox = Substitute.For<IMessageBox>();
            var viewManager = Substitute.For<IViewManager>();
            viewManager.MessageBox.Returns(messageBox);
            UnityHelper.GetFactoryContainer().RegisterInstance(viewManager);
            var service = (IUserInteractionService)Activator.CreateInstance(
                typeof(IUserInteractionService).Assembly.GetType("Brarovo.CashServer.Services.UserInteractionService", true));
            var timeout = TimeSpan.FromSeconds(30);
            messageBox.Show("Print again?", "Printer", MessageBoxButtons.YesNo, false, timeout, null, null, null, null, "Print", "Skip", null)
                .Returns(DialogResult.None, DialogResult.None, DialogResult.No);

            Assert.True(service.SendConfirmationWithTimeOut("Printer", "Print again?", "Print", "Skip", "no answer", timeout, true));
            Assert.False(service.SendConfirmationWithTimeOut("Printer", "Print again?", "Print", "Skip", "no answer", timeout, null));
            Assert.False(service.SendConfirmationWithTimeOut("Printer", "Print again?", "Print", "Skip", "no answer", timeout, true));
        }
    }
}
