/*
 * Cash register summary: name, number, open state, nullable open date, manager and cashier.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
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
