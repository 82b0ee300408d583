using System;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Base for card parsers; Services gives subclasses the shared service factory instance.
    /// </summary>
    public abstract class BaseCardParser
    {
        public abstract String CardType { get; }

        /// <summary>
        /// Выполняет парсинг данных считанных с магнитного трека карты лояльности, работает синхронно
        /// </summary>
        public abstract ICardInfo Parse(MagnetTrackData trackData);

        protected static IServiceFactory Services { get { return ServiceFactory.Instance; } }
    }

    /// <summary>
    /// Parser whose parsing is reported to the user with ParseMessage while parameters are
    /// synchronized.
    /// </summary>
    public abstract class AsyncCardParser : BaseCardParser
    {
        /// <summary>
        /// Возвращает сообщение, описывающее процесс парсинга карты во время синхронизации параметров.
        /// </summary>
        public abstract String ParseMessage { get; }
    }
}
