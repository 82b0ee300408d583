using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The permissions an edit session (internal, reached through its types) asks before it deletes a
    /// modifier of an item already printed for the kitchen, as it does for the printed item itself.
    /// </summary>
    public class PrintedModifierDeletionTests
    {
        static PrintedModifierDeletionTests()
        {
            // Permissions are asked of the users service through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData("V4", "DeletePrintedOrderItemModifier")]
        [InlineData("V7", "DeletePrintedOrderModifierItem")]
        [InlineData("V8", "DeletePrintedOrderModifierItem")]
        [InlineData("V9", "DeletePrintedOrderModifierItem")]
        [InlineData("V10Preview1", "DeletePrintedOrderModifierItem")]
        [InlineData("V10Preview2", "DeletePrintedOrderModifierItem")]
        [InlineData("V10", "DeletePrintedOrderModifierItem")]
        public void DeletingAPrintedModifierNeedsThePermissionToDeletePrintedItems(string version, string method)
        {
            var library = typeof(IUser).Assembly;
            var sessionType = library.GetType("IxteMex.Api." + version + ".Editors.EditSession", true);
            var session = Activator.CreateInstance(sessionType, 1);
            var delete = sessionType.GetMethod(method);
            delete.Invoke(session, new object[delete.GetParameters().Length]);
            var user = Substitute.For<IUser>();
            var writerType = library.GetType("IxteMex.Api." + version + ".Editors.EditSessionWriter", true);
            var arguments = writerType.GetConstructors().Single().GetParameters().Select(p => p.ParameterType)
                .Select(t => t == typeof(IUser) ? user : t == sessionType ? session
                    : t.IsInterface ? Substitute.For(new[] { t }, new object[0]) : Activator.CreateInstance(t)).ToArray();
            var writer = Activator.CreateInstance(writerType, arguments);
            var precheck = writerType.GetMethod("PreCheckActionsPermissions", BindingFlags.Instance | BindingFlags.NonPublic);

            var e = Assert.Throws<TargetInvocationException>(() => precheck.Invoke(writer, null));
            Assert.Equal("PermissionDeniedException", e.InnerException.GetType().Name);

            ServiceFactory.Instance.Users.Allowed(user, Permission.CAN_DELETE_PRINTED).Returns(true);
            precheck.Invoke(writer, null);
        }
    }
}
