using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер обработки звонков.
    /// </summary>
    public interface ITelephonyCallsHandlerController : IDisposable
    {
        /// <summary>
        /// Получает необходимые разрешения для выполнения обработки звонка.
        /// </summary>
        Permission[] GetPermissionsRequiredForCallAccept();

        /// <summary>
        /// Выполняет обработку принятия звонка.
        /// </summary>
        void OnCallAccepted(IAuthData authData, string phoneNumber);
    }
}
