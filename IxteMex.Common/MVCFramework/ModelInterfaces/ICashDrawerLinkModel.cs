/*
 * Links a cash drawer to its session, holder and register, with the drawer's users and their names
 * joined into one string; CanUnbind is settable.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICashDrawerLinkModel
    {
        ICafeSession CafeSession { get; }
        ICashDrawerHolder CashDrawerHolder { get; }
        ICashDrawer CashDrawer { get; }
        ICashRegister CashRegister { get; }

        IEnumerable<IUser> Users { get; }
        string UserNames { get; }

        /// <summary>
        /// Отвязка возможна только когда в ящике нет денег.
        /// </summary>
        bool CanUnbind { get; set; }
    }
}
