using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Tax types included into order sums
    ///</summary>
    [Flags]
    public enum OrderTaxTypeIncluded
    {
        /// <summary>
        /// Any = Vat | LocalTaxes = 3. There is no zero member, so default(OrderTaxTypeIncluded)
        /// falls outside the named values.
        /// </summary>
        Vat = 1,
        LocalTaxes = 2,
        Any = 3,
    }
}
