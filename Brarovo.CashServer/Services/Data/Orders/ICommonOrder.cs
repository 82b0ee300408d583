using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Order interface (base for MSC and CH orders)
    ///</summary>
    public interface ICommonOrder: IBaseOrder
    {
        ///<summary>
        ///Gets owner terminal's GUID
        ///</summary>
        Guid? OwnerTerminalId { get; }

        ///<summary>
        /// Gets applied client card number.
        /// This property is needed for checking cards reprint status and sending report about issued cards for this number.
        /// </summary>
        string ClientCardNumber { get; }

        ///<summary>
        /// Gets applied client's payments limit.
        /// This property is needed for checking cards reprint status.
        /// </summary>
        decimal? ClientPaymentsLimit { get; }
    }
}
