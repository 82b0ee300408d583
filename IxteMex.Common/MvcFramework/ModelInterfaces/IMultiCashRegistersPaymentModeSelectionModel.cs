using System.Collections.Generic;

namespace IxteMex.Common.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Data for choosing which payment register accepts a payment when several are available.
    /// </summary>
    public interface IMultiCashRegistersPaymentModeSelectionModel : IMultiCashRegistersPaymentModeSelectionModelBase
    {
        /// <summary>
        /// Список информации о терминалах оплаты
        /// </summary>
        IReadOnlyList<ICashRegisterPaymentInfoModel> PaymentInfos { get; }

        /// <summary>
        /// Название основного пункта приема оплаты
        /// </summary>
        string MainPointOfSaleName { get; }
    }
}
