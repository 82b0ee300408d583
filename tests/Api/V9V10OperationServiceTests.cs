using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Common;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The gates of V9's and V10's operation service (internal, reached through its type and called
    /// through its contract interface, as the plug-in's OperationService does): a method is refused to a
    /// plug-in whose licence lacks its operation, and payment methods to the service of a notification
    /// handler, before any order or server is touched; and the report markup of V7 to V10 and V10Preview1,
    /// refused offline only for a report that needs the server.
    /// </summary>
    public class V9V10OperationServiceTests
    {
        static V9V10OperationServiceTests()
        {
            // A call past a broken gate reaches the server through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData("V9", "RegisterPaymentSystem", "PaymentExecuting", "None", "LicenseRestrictionException")]
        [InlineData("V9", "PayOrderAndPayOutOnUser", "All", "AddedPaymentItem", "InvalidOperationException")]
        [InlineData("V10", "StornoOrder", "PaymentProcessing", "None", "LicenseRestrictionException")]
        [InlineData("V10", "PayOrderAndPayOutOnUser", "All", "AddedPaymentItem", "InvalidOperationException")]
        public void OperationIsRefused(string version, string methodName, string allowedOperations, string extensionPoint, string exception)
        {
            var library = typeof(IUser).Assembly;
            var serviceType = library.GetType("IxteMex.Api." + version + ".OperationServiceInternal", true);
            var hostType = typeof(ServiceProviderFactory).GetNestedType("InnerPluginHost", BindingFlags.NonPublic);
            var operations = Enum.Parse(library.GetType("IxteMex.Api.Licensing.LicensableOperations", true), allowedOperations);
            var plugin = Activator.CreateInstance(hostType, "TestPlugin", "1.0", operations);
            var point = Enum.Parse(library.GetType("IxteMex.Api.ExtensionPoints", true), extensionPoint);
            var service = Activator.CreateInstance(serviceType, plugin, point, LockedObjectsTokenExtensions.Empty, false);
            var method = serviceType.GetInterfaces().Where(i => i.Name == "IOperationServiceInternal")
                .SelectMany(i => i.GetMethods()).Single(m => m.Name == methodName);
            var arguments = method.GetParameters().Select(p => p.ParameterType)
                .Select(t => t.IsInterface ? Substitute.For(new[] { t }, new object[0]) : t.IsValueType ? Activator.CreateInstance(t) : null).ToArray();

            var e = Assert.Throws<TargetInvocationException>(() => method.Invoke(service, arguments));

            Assert.Equal(exception, e.InnerException.GetType().Name);
        }

        [Theory]
        [InlineData("V7", ReportRequirements.None, false)]
        [InlineData("V7", ReportRequirements.RequiresServer, true)]
        [InlineData("V8", ReportRequirements.None, false)]
        [InlineData("V8", ReportRequirements.RequiresServer, true)]
        [InlineData("V9", ReportRequirements.None, false)]
        [InlineData("V9", ReportRequirements.RequiresServer, true)]
        [InlineData("V10", ReportRequirements.None, false)]
        [InlineData("V10", ReportRequirements.RequiresServer, true)]
        [InlineData("V10Preview1", ReportRequirements.None, false)]
        [InlineData("V10Preview1", ReportRequirements.RequiresServer, true)]
        public void OnlyAReportThatNeedsTheServerIsRefusedWhileItIsDisconnected(string version, ReportRequirements requirements, bool refused)
        {
            var library = typeof(IUser).Assembly;
            var serviceType = library.GetType("IxteMex.Api." + version + ".OperationServiceInternal", true);
            var hostType = typeof(ServiceProviderFactory).GetNestedType("InnerPluginHost", BindingFlags.NonPublic);
            var plugin = Activator.CreateInstance(hostType, "TestPlugin", "1.0", Enum.Parse(library.GetType("IxteMex.Api.Licensing.LicensableOperations", true), "All"));
            var point = Enum.Parse(library.GetType("IxteMex.Api.ExtensionPoints", true), "None");
            var service = Activator.CreateInstance(serviceType, plugin, point, LockedObjectsTokenExtensions.Empty, false);
            var report = Substitute.For<IReport>();
            report.Id.Returns("SALES_REPORT");
            report.Requirements.Returns(requirements);
            ServiceFactory.Instance.Reports.GetReports(Arg.Any<bool>()).Returns(new List<IReport> { report });
            ServiceFactory.Instance.RmsConnection.ConnectionStatus.Returns(ConnectionStatus.Disconnected);
            var markup = serviceType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(m => m.Name == "GetReportMarkupById");

            var e = Record.Exception(() => markup.Invoke(service, new object[] { "SALES_REPORT", null }));

            Assert.Equal(refused, e?.InnerException?.GetType().Name == "ServerConnectionException");
            Assert.Equal(refused, e != null);
        }
    }
}
