using Brarovo.Data;
using IxteMex.Controllers.Core;
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers.Scenarios
{
    internal sealed class OpenCafeSessionPayInScenario : Controller
    {
        /// <summary>
        /// Проверяет, активен ли сценарий внесения, если на любом из уровней параметры настроены верно
        /// </summary>
        /// <param name="settings">Текущий экземпляр настроек внесения наличности</param>
        public static bool IsPayInActive(ICafeSessionSettings settings)
        {
            // A null settings object is a caller error, not "pay-in inactive".
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // The pay-in is active only when it is switched on and a valid operation type is set;
            // a missing type just disables it.
            if (settings.PayInOnSessionOpen == CafeSessionOpenPayInSetup.NONE)
            {
                return false;
            }
            
            var type = settings.PayInOnSessionOpenType;
            if (type == null)
            {
                return false;
            }

            return IsPayInTypeValid(type);
        }

        /// <summary>
        /// Проверяет валидность типа операции для сценария
        /// </summary>
        /// <param name="type">Тип операции</param>
        public static bool IsPayInTypeValid(IPayInOutType type)
        {
            // A valid type must be a plain PAYIN with no counteragent and no chief account; any of
            // these set makes it unfit for the session-open pay-in.
            return type.Type == TransactionType.PAYIN && type.CounteragentType == CounteragentType.NONE && type.ChiefAccount == null;
        }
    }
}
