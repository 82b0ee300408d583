using System.Linq;
using Brarovo.CashServer;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Cheques.Razor;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A cheque renders from its model through the built-in Razor template, as ChequeTemplates does.
    /// </summary>
    public class ChequeTemplateTests
    {
        [Fact]
        public void BillChequePrintsTheOrderNumberAndARepeatOnlyWhenThereIsOne()
        {
            var bill = Substitute.For<IBillCheque>();
            bill.CommonInfo.CurrentTerminal.Returns("Terminal 1");
            bill.Order.Number.Returns(42);

            var first = RazorRunner.GetDocument<IBillCheque>(bill, Templates.BillCheque).Root.Elements("pair").ToList();
            bill.RepeatBillNumber.Returns(2);
            var repeat = RazorRunner.GetDocument<IBillCheque>(bill, Templates.BillCheque).Root.Elements("pair").ToList();

            Assert.Equal("Terminal 1", (string)first[0].Attribute("left"));
            Assert.Equal("42", (string)first[1].Attribute("right"));
            Assert.Equal(2, first.Count);
            Assert.Equal("2", (string)repeat.Last().Attribute("right"));
        }
    }
}
