/*
 * Links a cash drawer and its holder to a cash register in a cafe session, lists the users with
 * their names as one string, and flags whether unbinding is allowed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface ICashDrawerLinkModel
    {
        ICafeSession CafeSession { get; }

        ICashDrawerHolder CashDrawerHolder { get; }

        ICashDrawer CashDrawer { get; }

        ICashRegister CashRegister { get; }

        IEnumerable<IUser> Users { get; }

        string UserNames { get; }

        bool CanUnbind { get; set; }
    }
}
