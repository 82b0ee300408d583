using System;
using Brarovo.Common;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Текущий пользователь.
    /// </summary>
    public interface ICurrentUserService
    {
        /// <summary>
        /// Текущая сессия.
        /// </summary>
        IUserSession ActiveSession { get; set; }

        /// <summary>
        /// Событие смены текущей сессии
        /// </summary>
        event EventHandler ActiveSessionChanged;
    }
}
