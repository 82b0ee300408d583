using System;

namespace Brarovo.Data {
    /// <summary>
    /// What a user is to the restaurant, as flags: one user may be an employee, a client and a
    /// supplier at once. The counteragent kinds carry the names of <see cref="CounteragentType"/>;
    /// FRONT, BACK_OFFICE and API tell where the user may log in.
    /// </summary>
    [Flags]
    public enum UserType {
        NONE = 0,
        EMPLOYEE = 1,
        CLIENT = 2,
        SUPPLIER = 4,
        COUNTERAGENT = 8,
        FRONT = 16,
        BACK_OFFICE = 32,
        API = 64,
        // The front roles that API V10 plug-ins read (IxteMex.Api.Data.Security.UserType).
        CASH = 128,
        WAITER = 256,
        COURIER = 512,
        // The front role that API V7 plug-ins read besides cashier and waiter (its UserType.MANAGER).
        MANAGER = 1024,
        // The kinds that API V8 plug-ins read (its UserType System, ScheduledEmployee); bits a choice.
        SYSTEM = 2048,
        EMPLOYEE_SCHEDULED = 4096,
        // The kind that API V10Preview1 plug-ins read (its UserType.External); bit a choice.
        EXTERNAL = 8192,
        // The user types that API V10Preview2 plug-ins read (its UserType CashDesk, BackForNetworkOffice); bits a choice.
        CASH_DESK = 16384,
        BACK_FOR_NETWORK_OFFICE = 32768
    }
}
