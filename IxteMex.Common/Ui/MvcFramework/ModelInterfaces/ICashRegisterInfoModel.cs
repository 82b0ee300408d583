/*
 * Read-only summary of one cash register: name, number, open state, nullable opening date, manager
 * and cashier names.
 */
using System;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface ICashRegisterInfoModel
    {
        string Name { get; }

        bool IsOpened { get; }

        int Number { get; }

        DateTime? OpenDate { get; }

        string ManagerName { get; }

        string Cashier { get; }
    }
}
