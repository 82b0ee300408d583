using System;
using JetBrains.Annotations;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер телефонных звонков. Поднимается только при включении телефонии в нстройках,
    /// и остается активным до конца сессии фронта.
    /// Обеспечивает флоу - звонок пришел, выбор контрагента из подошедших вариантов, перевод контрагента на новый заказ.
    /// </summary>
    public interface ITelephnyCallsHandlerController : IDisposable
    {
        /// <summary>
        /// Permissions the current user must hold before an incoming call can be accepted.
        /// </summary>
        Permission[] GetPermissionsRequiredForCallAccept();

        /// <summary>
        /// Called once a call is accepted with the operator's credentials and the caller's phone
        /// number; neither may be null.
        /// </summary>
        void OnCallAccepted([NotNull] IAuthData authData, [NotNull] string phoneNumber);
    }
}
