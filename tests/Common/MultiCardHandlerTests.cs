using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Core.CardParser.Handlers;
using Xunit;

namespace Brarovo.Tests.Common
{
    public class MultiCardHandlerTests
    {
        private readonly List<MultiCardRolledEventArgs> rolled = new List<MultiCardRolledEventArgs>();
        private int failed;
        private readonly MultiCardHandler handler;

        public MultiCardHandlerTests()
        {
            handler = new MultiCardHandler(new SubCardHandlerInfo.List { { "general", true }, { "discount", false } },
                (s, e) => rolled.Add(e), (s, e) => failed++);
        }

        [Fact]
        public void SwipeFinishesWithTheParsedTracksWhenTheMandatoryTypeIsReadAndTheOptionalOneFails()
        {
            var parser = new GeneralCardParser();
            var swipe = new CardRolledEventArgs(parser.Parse(new MagnetTrackData(null, "%B1?;22?", "B1", "22", null, "secret")));

            handler.CardHandlers[1].FailedHandler(this, new EventArgs<object>("no such card"), true);
            handler.CardHandlers[0].SuccessHandler(parser, swipe);

            Assert.True(swipe.Handled);
            var result = Assert.Single(rolled);
            var card = Assert.IsType<GeneralCard>(result.CardInfos["general"]);
            Assert.Equal(new[] { "B1", "22", null, "secret" }, new[] { card.Track1, card.Track2, card.Track3, card.Secret });
            Assert.Null(result.CardInfos["discount"]);
            Assert.Equal("no such card", result.FailInfos["discount"]);
        }

        [Fact]
        public void MandatoryTypeFailsOnlyAfterItsLastParserAndTheNextSwipeStartsClean()
        {
            var general = handler.CardHandlers[0];
            var discount = handler.CardHandlers[1];

            general.FailedHandler(this, new EventArgs<object>("unreadable"), false);
            discount.SuccessHandler(this, new CardRolledEventArgs(new GeneralCard(null, "22", null, null)));
            Assert.Equal(0, failed);

            general.FailedHandler(this, new EventArgs<object>("unreadable"), true);
            Assert.Equal(1, failed);
            Assert.Empty(rolled);
            Assert.False(discount.IsProcessed);
            Assert.Null(discount.CardInfo);
        }
    }
}
