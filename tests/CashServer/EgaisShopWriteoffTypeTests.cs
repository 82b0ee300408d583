using System;
using System.ComponentModel;
using Brarovo.CashServer.Services.Egais;
using Xunit;
using RmsEgaisShopWriteoffType = Brarovo.Data.EgaisShopWriteoffType;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A write-off act keeps its reason when it passes between the office's type and the cash
    /// server's enum; a reason that is not mapped is refused instead of being replaced.
    /// </summary>
    public class EgaisShopWriteoffTypeTests
    {
        [Fact]
        public void EveryReasonSurvivesTheRoundTrip()
        {
            foreach (EgaisShopWriteoffType type in Enum.GetValues(typeof(EgaisShopWriteoffType)))
            {
                Assert.Equal(type, type.Convert().Convert());
            }
            Assert.Same(RmsEgaisShopWriteoffType.SPOILAGE, EgaisShopWriteoffType.Spoilage.Convert());
            Assert.Equal(EgaisShopWriteoffType.Cooking, RmsEgaisShopWriteoffType.COOKING.Convert());
        }

        [Fact]
        public void AnUnknownReasonIsRefused()
        {
            Assert.Throws<InvalidEnumArgumentException>(() => ((EgaisShopWriteoffType)99).Convert());
        }
    }
}
