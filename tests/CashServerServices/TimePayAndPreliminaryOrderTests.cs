using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Data;
using NSubstitute;
using Xunit;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using Product = Brarovo.Data.Product;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using RateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;

namespace Brarovo.Tests.CashServerServices
{
    public class TimePayAndPreliminaryOrderTests
    {
        private static IProduct Dish(ProductType type)
        {
            var dish = Substitute.For<IProduct>();
            dish.Type.Returns(type);
            return dish;
        }

        [Fact]
        public void ARateScheduleStepIsClampedBetweenOneMinuteAndTheLongestTimePayEntry()
        {
            var product = new Product { TimePayProductDurationStepMinutes = 0, MinimumTimePayProductDurationMinutes = 5000 };
            var schedule = RateSchedule.Create(product, p => null);
            Assert.Equal(TimeSpan.FromMinutes(1), schedule.DurationStep);
            Assert.Equal(TimeSpan.FromMinutes(720), schedule.MinimumDuration);
        }

        [Fact]
        public void APreliminaryItemTakesAModifierDishOnceAsSimpleAndOnceAsChild()
        {
            var modifier = Dish(ProductType.MODIFIER);
            var twice = new[] { new PreliminaryOrderModifierItem(modifier, 1, false), new PreliminaryOrderModifierItem(modifier, 2, false) };
            Assert.Throws<ArgumentException>(() => new PreliminaryOrderProductItem(Dish(ProductType.DISH), 1m, null, twice));

            var simpleAndChild = new[] { new PreliminaryOrderModifierItem(modifier, 1, false), new PreliminaryOrderModifierItem(modifier, 1, true) };
            Assert.Equal(2, new PreliminaryOrderProductItem(Dish(ProductType.DISH), 1m, null, simpleAndChild).Modifiers.Count);
        }

        [Fact]
        public void APrintTextTaskCarriesTheDocumentTextLineByLineWithoutItsCuts()
        {
            var document = XElement.Parse("<doc><f0>Total</f0><center><f1>Thank you</f1></center><pagecut/></doc>");
            var task = new PrintTextTask(Guid.NewGuid(), Guid.NewGuid(), null, document);
            Assert.Equal("Total" + Environment.NewLine + "Thank you", task.Text);
        }
    }
}
