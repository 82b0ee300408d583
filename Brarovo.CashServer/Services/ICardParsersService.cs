using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Registry of card parsers and of the preprocessors that run alongside them.
    /// </summary>
    public interface ICardParsersService
    {
        /// <summary>
        ///  Получает список всех парсеров для карт.
        /// </summary>
        IEnumerable<BaseCardParser> RegisteredParsers { get;}

        /// <summary>
        /// Добавляет парсер для карт.
        /// </summary>
        void AddParser(BaseCardParser parser, bool isParserOptional);

        /// <summary>
        /// Добавляет препроцессор для карт.
        /// </summary>
        void AddPreprocessor(IPreProcessor preProcessor);

        /// <summary>
        /// Получает список всех препроцессоров для карт.
        /// </summary>
        IEnumerable<IPreProcessor> RegisteredPreProcessors { get; }
    }
}
