using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's service factory (Services/ServiceFactoryInternal, internal): services come
    /// from the process's container; the cheque services are looked up once and kept, the report
    /// one under its own contract so the two never share an instance.
    /// </summary>
    public class ServiceFactoryInternalTests
    {
        [Fact]
        public void TheChequeServicesAreLookedUpOnceEachTheReportOneUnderItsOwnContract()
        {
            int cheques = 0, reports = 0;
            var container = UnityHelper.GetFactoryContainer();
            container.RegisterFactory<ICashChequeService>(_ => { cheques++; return Substitute.For<ICashChequeService>(); });
            container.RegisterFactory<IReportCashChequeService>(_ => { reports++; return Substitute.For<IReportCashChequeService>(); });
            var factory = (IServiceFactory)Activator.CreateInstance(ServiceFakes.Library.GetType("Brarovo.CashServer.Services.ServiceFactoryInternal", true), true);

            var cheque = factory.CashCheques;
            var report = factory.ReportCashCheques;

            Assert.Same(cheque, factory.CashCheques);
            Assert.Same(report, factory.ReportCashCheques);
            Assert.IsAssignableFrom<IReportCashChequeService>(report);
            Assert.IsNotAssignableFrom<IReportCashChequeService>(cheque);
            Assert.Equal((1, 1), (cheques, reports));
        }
    }
}
