using System;
using System.Linq;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Reports;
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

        [Fact]
        public void ATemplateReportHasNoMarkupBeforeCalculate()
        {
            Assert.Throws<InvalidOperationException>(() => new PayInOutTemplateReport().GetMarkup());
        }
    }
}
