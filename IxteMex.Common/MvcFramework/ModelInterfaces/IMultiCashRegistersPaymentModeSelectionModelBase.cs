using System;
using System.Collections.Generic;

namespace IxteMex.Common.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The per-register payment split the plug-in API gets when an order is paid across several
    /// cash registers; the front's selection model extends it.
    /// </summary>
    public interface IMultiCashRegistersPaymentModeSelectionModelBase : IDisposable
    {
        IReadOnlyList<ICashRegisterPaymentInfoModel> PaymentInfos { get; }
    }
}
