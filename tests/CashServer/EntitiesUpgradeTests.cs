using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.UpgradeTool.Core.Entities;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.Framework.Common;
using log4net;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The upgrade of stored front entities by the upgrade rules, from a point before a given rule.
    /// </summary>
    public class EntitiesUpgradeTests
    {
        // The action rules read ServiceFactory.Instance, which is resolved once for the whole run.
        static EntitiesUpgradeTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        /// <summary>
        /// Rule 22 makes an old fast-food item a product item: the item written in full (here in a
        /// discount) loses its class and the reference to it (in the items) gets the product item's.
        /// </summary>
        [Fact]
        public void AnOrderWithAnOldTypeItemAndAReferenceToItUpgradesFromBeforeRule22()
        {
            var itemId = Guid.NewGuid();
            var order = XElement.Parse(
                $"<r><status>NEW</status><paymentItems/><prePaymentItems/><discounts><items><i eid='{Guid.NewGuid()}'><applicableEntries>" +
                $"<i cls='Brarovo.CashServer.Data.FastFoodOrderItem' eid='{itemId}'><amount>1</amount></i></applicableEntries></i></items></discounts>" +
                $"<items><i cls='Brarovo.CashServer.Data.FastFoodOrderItem' eid='{itemId}'/></items></r>");
            var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            var result = Upgrader.Upgrade(
                new[] { new Entity(Guid.NewGuid(), "Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder", order) },
                new UpgradeStartPoint(21), home, Path.Combine(home, "Plugins"), Substitute.For<ILog>());

            Assert.True(result.IsSuccessful);
            var item = XElement.Parse(result.UpdatedEntities.Single().XmlText).Element("items").Element("i");
            Assert.Equal("Brarovo.CashServer.Data.Orders.ProductOrderItem", (string)item.Attribute("cls"));
            Assert.Equal("1", (string)item.Element("amount"));
        }

        /// <summary>
        /// Rule 40 writes the fixed VAT percent of an order item (fixedNds, with the ndsFixed flag
        /// of rule 35) into fixedVat.
        /// </summary>
        [Fact]
        public void TheFixedVatPercentOfAnOrderItemIsKeptByRule40()
        {
            var order = XElement.Parse(
                $"<r><status>NEW</status><paymentItems/><prePaymentItems/><items><i eid='{Guid.NewGuid()}'>" +
                "<fixedNds>10.5</fixedNds><ndsFixed>true</ndsFixed></i></items><externalData/></r>");
            var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            var result = Upgrader.Upgrade(
                new[] { new Entity(Guid.NewGuid(), "Brarovo.CashServer.Data.Orders.FastFoodOrder", order) },
                new UpgradeStartPoint(39), home, Path.Combine(home, "Plugins"), Substitute.For<ILog>());

            Assert.True(result.IsSuccessful);
            var item = XElement.Parse(result.UpdatedEntities.Single().XmlText).Element("items").Element("i");
            Assert.Equal("10.5", (string)item.Element("fixedVat").Element("vatPercent"));
        }
    }
}
