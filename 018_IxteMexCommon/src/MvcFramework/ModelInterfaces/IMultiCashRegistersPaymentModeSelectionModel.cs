using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Data for choosing which payment register accepts a payment when several are available.
    /// </summary>
    public interface IMultiCashRegistersPaymentModeSelectionModel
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
