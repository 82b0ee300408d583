using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Core.CardParser.Handlers;
using IxteMex.Controllers;
using IxteMex.Controllers.Core.Interfaces;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class CardProcessorTests
    {
        static CardProcessorTests()
        {
            // The processor reaches its parsers through the process-wide ServiceFactory and the
            // view's card handlers through the view manager.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            if (!container.IsRegistered(typeof(IViewManager)))
                container.RegisterInstance(Substitute.For<IViewManager>());
        }

        // A parser that fails on a damaged track with an unexpected exception does not leave the
        // reader refusing every later swipe as too fast.
        [Fact]
        public void ASwipeAfterAParserFailedUnexpectedlyIsStillHandled()
        {
            var parser = new FailingOnceParser();
            ServiceFactory.Instance.CardParsers.RegisteredParsers.Returns(new BaseCardParser[] { parser });
            var viewManager = UnityHelper.GetFactoryContainer().Resolve<IViewManager>();
            viewManager.InputEvents.CardRollHandlers.Returns(new Dictionary<int, IReadOnlyCollection<CardHandler>>());
            var handled = 0;
            EventHandler<CardRolledEventArgs> handler = (s, e) => handled++;
            var process = typeof(CardProcessor).GetMethod("ProcessCardRolledEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            var swipe = new MagnetTrackData(null, "%B1?;22?", "B1", "22", null, null);

            CardProcessor.Instance.AddCardRolledHandler(handler, FailingOnceParser.Type);
            try
            {
                Assert.ThrowsAny<Exception>(() => process.Invoke(CardProcessor.Instance, new object[] { swipe }));
                process.Invoke(CardProcessor.Instance, new object[] { swipe });
            }
            finally
            {
                CardProcessor.Instance.RemoveCardRolledHandler(handler);
            }

            Assert.Equal(1, handled);
        }

        private sealed class FailingOnceParser : BaseCardParser
        {
            public const string Type = "card-processor-tests";
            private bool failed;

            public override string CardType => Type;

            public override ICardInfo Parse(MagnetTrackData trackData)
            {
                if (!failed)
                {
                    failed = true;
                    throw new FormatException("damaged track");
                }
                return new GeneralCard(trackData.Track1, trackData.Track2, trackData.Track3, trackData.Secret);
            }
        }
    }
}
