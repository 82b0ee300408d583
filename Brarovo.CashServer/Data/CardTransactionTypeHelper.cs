using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Хелпер работы с транзакциями по карточке
    /// </summary>
    public static class CardTransactionTypeHelper
    {
        /// <summary>
        /// Types not in this table fall back to their enum name, so a new transaction type shows
        /// untranslated until added here.
        /// </summary>
        private static readonly Dictionary<CardTransactionType, string> FRIENDLY_NAMES = new Dictionary<CardTransactionType, string>
       {
           { CardTransactionType.ACTIVATION, CommonLocalResources.CardActivation },
           { CardTransactionType.WRITEOFF, CommonLocalResources.CardWriteoff },
           { CardTransactionType.BLOCK, CommonLocalResources.CardBlock },
           { CardTransactionType.UNBLOCK, CommonLocalResources.CardUnblock },
           { CardTransactionType.CANCEL, CommonLocalResources.CardCancel },
           { CardTransactionType.REPLENISHMENT, CommonLocalResources.CardReplenishment },
           { CardTransactionType.STORNO, CommonLocalResources.CardStorno },
           { CardTransactionType.AUTH, CommonLocalResources.CardAuth },
           { CardTransactionType.CANCELAUTH, CommonLocalResources.CardCancelAuth }
       };

        /// <summary>
        /// Получить "удобное" имя для операции (т.е. чтобы бухгалтер понимал, что происходило) как тексовую фразу (без подстановок, числовых параметров, только текст)
        /// </summary>
        /// <param name="type">Тип транзакции</param>
        public static string GetFriendlyName(this CardTransactionType type)
        {
            // Localized text is read once when the class is initialised, so later changes of UI
            // culture do not affect these names.
            return FRIENDLY_NAMES.TryGetValue(type, out var localType) ? localType : type.ToString();
        }
    }
}
