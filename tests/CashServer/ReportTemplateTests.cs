using System;
using System.Linq;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Reports;
using IxteMex.PrintTemplates.Reports.OlapReports;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A template report renders its document from the model in Calculate (through the Razor
    /// engine and its built-in template); before that it has no markup.
    /// </summary>
    public class ReportTemplateTests
    {
        private sealed class PayInOutTemplateReport : ReportWithTemplate
        {
            public override string Id => "test";
            public override string Name => "Pay in/out";
            public override string Category => ReportCategories.CashRegister;
            public override ReportRequirements Requirements => ReportRequirements.CashSession;
            protected override string Template => Templates.PayInOutReport;
        }

        private sealed class ServerPaymentsTemplateReport : ReportWithTemplate
        {
            public override string Id => "test";
            public override string Name => "Server payments";
            public override string Category => ReportCategories.Revenue;
            public override ReportRequirements Requirements => ReportRequirements.None;
            protected override string Template => Templates.SalesByPaymentTypeServerReport;
        }

        private static IOrderPaymentTransaction Payment(decimal sum, DateTime date)
        {
            var transaction = Substitute.For<IOrderPaymentTransaction>();
            transaction.Sum.Returns(sum);
            transaction.Date.Returns(date);
            return transaction;
        }

        private static IPayInOutFiscalTransaction PayInOut(decimal sum, bool isPayIn)
        {
            var transaction = Substitute.For<IPayInOutFiscalTransaction>();
            transaction.Sum.Returns(sum);
            transaction.IsPayIn.Returns(isPayIn);
            return transaction;
        }

        [Fact]
        public void PayInOutReportPrintsEachTransactionAndTheBalance()
        {
            var session = Substitute.For<ICafeSession>();
            session.Number.Returns(7);
            var model = Substitute.For<ITemplateModel>();
            model.Name.Returns("Pay in/out");
            model.CafeSession.Returns(session);
            var payInOuts = new[] { PayInOut(100m, true), PayInOut(30m, false) };
            model.Transactions.GetPayInOutFiscalTransactionsBySession(session).Returns(payInOuts);
            var report = new PayInOutTemplateReport();

            report.Calculate(model);

            var pairs = report.GetMarkup().Elements("pair").Select(p => (string)p.Attribute("right")).ToList();
            Assert.Equal("Pay in/out", (string)report.GetMarkup().Element("center"));
            Assert.Contains("7", pairs);
            Assert.Equal(new[] { PrintUtils.FormatPrice(100m), PrintUtils.FormatPrice(-30m), PrintUtils.FormatPrice(70m) }, pairs.Skip(pairs.Count - 3));
        }

        /// <summary>The chapters of the full report that the start prepares with no cash register, so no session.</summary>
        [Theory]
        [InlineData("SalesByPaymentTypeSessionReport")]
        [InlineData("PayInOutReport")]
        [InlineData("ProblemOperationsReport")]
        [InlineData("SessionSalesReport")]
        [InlineData("SessionDiscountReport")]
        [InlineData("CafeSessionSummaryReport")]
        public void AChapterOfTheFullReportRendersWithoutASession(string reportName)
        {
            var report = (ReportWithTemplate)Activator.CreateInstance(typeof(ServerWriteoffReport).Assembly.GetType("Brarovo.CashServer.Reports." + reportName, true));
            var model = Substitute.For<ITemplateModel>();
            model.IsOnlyBodyMarkupRequired.Returns(true);
            model.CafeSession.Returns((ICafeSession)null);
            model.ReportSettings.Returns((report.Settings as CustomReportSettings)?.ConvertToReportTemplateSettings(new WrapContext()));
            model.Transactions.GetPayInOutFiscalTransactionsBySession(null).Returns(_ => throw new ArgumentNullException("session"));
            model.Transactions.GetOrderPaymentTransactionsBySession(null).Returns(_ => throw new ArgumentNullException("session"));
            model.Events.GetItemSaleEventsBySession(null).Returns(_ => throw new ArgumentNullException("session"));

            report.Calculate(model);

            Assert.NotNull(report.GetMarkup());
        }

        [Fact]
        public void AServerReportPrintsOnlyThePaymentsOfItsDefaultPeriod()
        {
            var pages = DefaultReports.GetReportFor(Brarovo.Data.ReportSource.SALES_BY_PAYMENT_TYPE_SERVER_REPORT).GetPagesNullSafe()
                .Select(page => new ReportParametersPage(page)).ToList().AsReadOnly();
            var model = Substitute.For<ITemplateModel>();
            model.ReportSettings.Returns(new CustomReportSettings(pages).ConvertToReportTemplateSettings(new WrapContext()));
            var payments = new[] { Payment(40m, DateTime.Now), Payment(500m, DateTime.Today.AddDays(-1)) };
            model.Transactions.GetOrderPaymentTransactions().Returns(payments);
            var report = new ServerPaymentsTemplateReport();

            report.Calculate(model);

            var total = report.GetMarkup().Elements("pair").Last();
            Assert.Equal(PrintUtils.FormatPrice(40m), (string)total.Attribute("right"));
        }

        private static IOlapReportItem SalesRow(DishDeletionStatus status, decimal sum)
        {
            var item = Substitute.For<IOlapReportItem>();
            item.GetValue<DishDeletionStatus>("DeletedWithWriteoff").Returns(status);
            item.GetValue<decimal>("DishSumInt").Returns(sum);
            return item;
        }

        [Fact]
        public void TheServerWriteoffReportTotalsOnlyTheWrittenOffSales()
        {
            var report = new ServerWriteoffReport();
            var model = Substitute.For<ITemplateModel>();
            model.ReportSettings.Returns(((CustomReportSettings)report.Settings).ConvertToReportTemplateSettings(new WrapContext()));
            var rows = new[] { SalesRow(DishDeletionStatus.DELETED_WITH_WRITEOFF, 25m), SalesRow(DishDeletionStatus.NOT_DELETED, 300m),
                SalesRow(DishDeletionStatus.DELETED_WITHOUT_WRITEOFF, 7m) }.ToList();
            var olap = Substitute.For<IOlapReport>();
            olap.Data.Returns(rows);
            model.OlapReports.BuildReport(Arg.Any<OlapReportSettings>()).Returns(olap);

            report.Calculate(model);

            var total = report.GetMarkup().Elements("pair").Last();
            Assert.Equal(PrintUtils.FormatPrice(25m), (string)total.Attribute("right"));
        }

        [Fact]
        public void ATemplateReportHasNoMarkupBeforeCalculate()
        {
            Assert.Throws<InvalidOperationException>(() => new PayInOutTemplateReport().GetMarkup());
        }

        private static IItemSaleEvent Sale(decimal vat, decimal sum, bool removed = false)
        {
            var sale = Substitute.For<IItemSaleEvent>();
            sale.Vat.Returns(vat);
            sale.SumAfterDiscount.Returns(sum);
            sale.RemovalType.Returns(removed ? Substitute.For<IxteMex.PrintTemplates.RmsEntityWrappers.IRemovalType>() : null);
            return sale;
        }

        [Fact]
        public void TheServerTaxReportTotalsTheSalesOfItsPeriodLeavingOutRemovedItems()
        {
            var report = (ReportWithTemplate)Activator.CreateInstance(typeof(ServerWriteoffReport).Assembly.GetType("Brarovo.CashServer.Reports.SalesByTypeWithTaxServerReport", true));
            var model = Substitute.For<ITemplateModel>();
            model.ReportSettings.Returns(((CustomReportSettings)report.Settings).ConvertToReportTemplateSettings(new WrapContext()));
            var sales = new[] { Sale(10m, 100m), Sale(20m, 50m), Sale(10m, 999m, removed: true) };
            var begin = DateTime.MinValue;
            model.Events.GetItemSaleEventsByPeriod(Arg.Do<DateTime>(b => begin = b), Arg.Any<DateTime>()).Returns(sales);

            report.Calculate(model);

            Assert.Equal(DateTime.Today, begin);
            var total = report.GetMarkup().Elements("pair").Last();
            Assert.Equal(PrintUtils.FormatPrice(150m), (string)total.Attribute("right"));
        }
    }
}
