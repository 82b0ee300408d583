using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  /// <summary>
  /// One part of a split bill, such as a group of dishes, part of the price, or a guest share. Once
  /// IsProcessed is true the part is paid and is expected to stay fixed.
  /// </summary>
  public interface ISplitInfoBase: IDisposable
  {
    /// <summary>
    /// Проведен ли уже платеж по данному разделению
    /// </summary>
    bool IsProcessed { get; }

    /// <summary>
    /// Можно ли изменить сумму в разделении или перенести позиции из одного в другое
    /// </summary>
    bool CanEdit { get; }

    /// <summary>
    /// Сумма разделения
    /// </summary>
    decimal Sum { get; }

    /// <summary>
    /// Гость разделения
    /// </summary>
    IBaseOrderGuest Guest { get; }

    /// <summary>
    /// Данные организации к печати
    /// </summary>
    OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

    /// <summary>
    /// Данные об организации
    /// </summary>
    PaCompanyDetails PaCompanyDetails { get; set; }

    /// <summary>
    /// Print flag for the e-invoice cheque, kept per part so that each guest can choose it.
    /// </summary>
    bool IsNeedPrintEInvoiceCheque { get; set; }
  }
}
