using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Device
{
	/// <summary>
	/// Cash register driver capabilities added on top of the printer parameters.
	/// </summary>
	public interface ICashRegisterDriverParameters : IPrinterDriverParameters
	{
		/// <summary>
		/// Each flag here records a capability the driver reports, which the code checks before
		/// using that feature.
		/// </summary>
		bool CanPrintText { get; }
		bool ZeroCashOnClose { get; }
		bool IsCancellationSupported { get; }
		bool IsBillTaskSupported { get; }
		/// <summary>
		/// Включает проверку номера документа при обработке задачи фискализации.
		/// </summary>
		bool NeedToCheckBillNumber { get; }
		/// <summary>
		/// Получение статуса текущей смены.
		/// </summary>
		bool IsRegisterStatusSupported { get; }
		/// <summary>
		/// Включает печать некассового чека при печати предоплаты
		/// </summary>
		bool PrintNonFiscalPrepayCheque { get; }
		/// <summary>
		/// Включает печать детализированного чека при печати предоплаты
		/// </summary>
		bool PrintDetailedChequeWithPrepay { get; }
		/// <summary>
		/// Whether the driver supports its own duplicate check.
		/// </summary>
		bool IsCustomDuplicateCheckSupported { get; }
		/// <summary>
		/// Включение печати операций покупки для ККМ
		/// </summary>
		bool IsBuyChequeSupported { get; }
		/// <summary>
		/// Поддержка нескольких кодов маркировки в товарном чеке для одного товара.
		/// </summary>
		bool IsMultipleMarkingCodesPerUnitSupported { get; }
	}
}
