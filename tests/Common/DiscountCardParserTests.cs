using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Core.CardParser;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Common
{
    public class DiscountCardParserTests
    {
        static DiscountCardParserTests()
        {
            // The parser reaches the discount providers through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void FirstProviderThatKnowsTheTrackGivesTheCardAndLaterOnesAreNotAsked()
        {
            var track = new MagnetTrackData(null, ";12345?", null, "12345", null, null);
            var unknown = Substitute.For<IDiscountCardProvider>();
            var knows = Substitute.For<IDiscountCardProvider>();
            var later = Substitute.For<IDiscountCardProvider>();
            var card = Substitute.For<ICardInfo>();
            unknown.GetCard(track).Returns((ICardInfo)null);
            knows.GetCard(track).Returns(card);
#pragma warning disable 618
            ServiceFactory.Instance.Discounts.GetDiscountCardProviders().Returns(new[] { unknown, knows, later });
#pragma warning restore 618

            Assert.Same(card, new DiscountCardParser().Parse(track));
            later.DidNotReceiveWithAnyArgs().GetCard(default);
        }
    }
}
